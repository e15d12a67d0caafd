/*
 * Disables a user: the UserId string is parsed as a Guid, the user is loaded through the
 * repository, the authentication service disables it, and changes are saved through the unit of
 * work only after that call succeeds. A prebuilt failure result coded "User.DisableUser" is
 * returned for an unparsable id, a missing user, or a null result from the service. Exceptions
 * thrown inside the try block become a failed result carrying the exception message.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;

namespace MIS.Application.Users.DisableUser;

internal sealed class DisableUserCommandHandler : ICommandHandler<DisableUserCommand, bool>
{
    readonly IAuthenticationService _authenticationService;
    private readonly IUserRepository _userRepository;
    readonly IUnitOfWork _unitOfWork;

    public DisableUserCommandHandler(IAuthenticationService authenticationService, IUserRepository userRepository, IUnitOfWork unitOfWork)
    {
        _authenticationService = authenticationService;
        _userRepository = userRepository;
        _unitOfWork = unitOfWork;
    }

    public async Task<Result<bool>> Handle(DisableUserCommand request, CancellationToken cancellationToken)
    {
        string errorCode = "User.DisableUser";

        Result<bool> result = new Result<bool>(false, false, new Error(errorCode, "User does not exist"));
        result.SetMessage("User does not exist");

        User? user = null;
        try
        {
            if(Guid.TryParse(request.UserId, out Guid userGuid))
            {
                user = await _userRepository.GetByIdAsync(new UserId(userGuid));

                if(user is not null)
                {
                    Result<bool> disableResult = await _authenticationService.DisableUserAsync(user);
                    if(disableResult is not null && disableResult.IsSuccess)
                    {
                        disableResult.SetMessage("User Disabled Successfully");
                        // Because saving happens only after a successful disable, a failed disable
                        // never reaches SaveChangesAsync.
                        await _unitOfWork.SaveChangesAsync(cancellationToken);
                        return disableResult;
                    }
                    // A non-null failed result is returned as is, which keeps the service's own
                    // error instead of the generic one.
                    return disableResult ?? result;
                }

                return result;
            }

            return result;
        }
        catch (Exception ex)
        {
            Result<bool> exceptionResult = new Result<bool>(false, false, new Error(errorCode, ex.Message));
            exceptionResult.SetMessage(ex.Message);
            return exceptionResult;

        }
    }
}
