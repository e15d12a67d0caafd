/*
 * Marks a user's email as verified. The UserId string is parsed as a Guid, the user is loaded from
 * the repository, and the authentication service verifies that user's stored email address, after
 * which the unit of work saves changes. Failures come back as a Result rather than a thrown
 * exception.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;

namespace MIS.Application.Users.AutoVerifyEmail;

internal sealed class AutoVerifyEmailCommandHandler
    : ICommandHandler<AutoVerifyEmailCommand, bool>
{

    private readonly IAuthenticationService _authenticationService;
    private readonly IUserRepository _userRepository;
    private readonly IUnitOfWork _unitOfWork;

    public AutoVerifyEmailCommandHandler(
        IAuthenticationService authenticationService,
        IUserRepository userRepository,
        IUnitOfWork unitOfWork)
    {
        _authenticationService = authenticationService;
        _userRepository = userRepository;
        _unitOfWork = unitOfWork;
    }
    public async Task<Result<bool>> Handle(AutoVerifyEmailCommand request, CancellationToken cancellationToken)
    {
        User user = null;

        var errorCode = "User.AutoVerifyEmail";

        // This preset failure is returned both when the id is not a Guid and when no user has that
        // id.
        var result = new Result<bool>(false, false, new Error(errorCode, "User does not exist"));
        result.SetMessage("User does not exist");

        try
        {
            if (Guid.TryParse(request.UserId, out Guid userId))
            {
                user = await _userRepository.GetByIdAsync(new UserId(userId));
                if(user is not null)
                {
                    result = await _authenticationService.AutoVerifyEmailAsync(user.Email.Value);
                    // Changes are saved before the result is inspected, so they are saved whether
                    // verification succeeded or not.
                    await _unitOfWork.SaveChangesAsync(cancellationToken);

                    if (!result.IsSuccess)
                        return result;
                    else
                    {
                        result.SetMessage("User mail verified Successfully");
                        return result;
                    }


                }
                else
                {
                    return result;
                }
            }
            else return result;
        }
        catch (Exception ex)
        {
            // Any exception from lookup, verification or saving becomes a failed Result carrying
            // the exception text.
            var errorResult = new Result<bool>(false, false, new Error(errorCode, ex.Message));
            errorResult.SetMessage(ex.Message);
            return errorResult;
        }
    }
}
