/*
 * Enables a user: the UserId string is parsed as a Guid, the user is loaded through the
 * repository, and the authentication service enables it before changes are saved through the unit
 * of work. An unparsable id, a missing user and a failed enable all return the same prebuilt "User
 * does not exist" failure coded "User.EnableUser". Exceptions thrown inside the try block become a
 * failed result carrying the exception message.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;

namespace MIS.Application.Users.EnableUser;

internal sealed class EnableUserCommandHandler : ICommandHandler<EnableUserCommand, bool>
{
    readonly IAuthenticationService _authenticationService;
    private readonly IUserRepository _userRepository;
    readonly IUnitOfWork _unitOfWork;

    public EnableUserCommandHandler(IAuthenticationService authenticationService, IUserRepository userRepository, IUnitOfWork unitOfWork)
    {
        _authenticationService = authenticationService;
        _userRepository = userRepository;
        _unitOfWork = unitOfWork;
    }

    public async Task<Result<bool>> Handle(EnableUserCommand request, CancellationToken cancellationToken)
    {
        User? user = null;
        string errorCode = "User.EnableUser";

        Result<bool> result = new Result<bool>(false, false, new Error(errorCode, "User does not exist"));
        result.SetMessage("User does not exist");

        try
        {
            if(Guid.TryParse(request.UserId, out Guid userGuid))
            {
                user = await _userRepository.GetByIdAsync(new UserId(userGuid));

                if(user is not null)
                {
                    Result<bool> enableResult = await _authenticationService.EnableUserAsync(user);
                    // Changes are saved before the enable outcome is checked, so the save runs on
                    // success and failure alike.
                    await _unitOfWork.SaveChangesAsync(cancellationToken);

                    if(enableResult.IsSuccess)
                    {
                        enableResult.SetMessage("User Eanbled Successfully");
                        return enableResult;
                    }
                    
                    // The service's own error is dropped here, and the generic result is returned
                    // in its place.
                    return result;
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
