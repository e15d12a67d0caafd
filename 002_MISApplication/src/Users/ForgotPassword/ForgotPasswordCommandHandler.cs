/*
 * Starts a password reset for the account found by email. The authentication service first looks
 * up the user, then receives that user together with the reset URL, and the unit of work saves
 * changes afterward. A failed lookup returns the prebuilt "User.ForgotPassword" failure with its
 * message replaced by the lookup error's Name. Exceptions thrown inside the try block become a
 * failed result carrying the exception message.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.ResetPassword;
using MIS.Domain.Abstractions;

namespace MIS.Application.Users.ForgotPassword;

public class ForgotPasswordCommandHandler : ICommandHandler<ForgotPasswordCommand, bool>
{
    readonly IAuthenticationService _authenticationService;
    readonly IUnitOfWork _unitOfWork;

    public ForgotPasswordCommandHandler(IAuthenticationService authenticationService, IUnitOfWork unitOfWork)
    {
        _authenticationService = authenticationService;
        _unitOfWork = unitOfWork;
    }

    public async Task<Result<bool>> Handle(ForgotPasswordCommand request, CancellationToken cancellationToken)
    {
        string errorCode = "User.ForgotPassword";

        Result<bool> result = new Result<bool>(false, false, new Error(errorCode, "User does not exist"));
        result.SetMessage("User does not exist");
        try
        {
            var authResult = _authenticationService.GetUser(request.Email);
            if(authResult.IsSuccess)
            {
                await _authenticationService.ForgotPasswordAsync(authResult.Value, request.UserResetPasswordUrl);
            }
            else
            {
                // Only the message changes here; the error itself still reads "User does not
                // exist".
                result.SetMessage(authResult.Error.Name);
                return result;
            }

            await _unitOfWork.SaveChangesAsync(cancellationToken);

            // On success the prebuilt failure is replaced with a result that holds true and an
            // empty error.
            result = new Result<bool>(true, true, new Error("", ""));
            result.SetMessage(result.IsSuccess ? "Forgot Password Process Initialized Successfully" : authResult.Error.Name);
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
