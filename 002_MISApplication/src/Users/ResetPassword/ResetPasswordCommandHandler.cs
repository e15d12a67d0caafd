/*
 * Resets the password of the user found by email. The new password is set on the user, the
 * percent-escaped token is decoded, and both are passed to the authentication service. Changes are
 * saved only after the reset succeeds, and the returned message comes from the service's response.
 * A failed lookup returns the prebuilt "User does not exist" failure, while a failed reset returns
 * the service's own error.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;

namespace MIS.Application.Users.ResetPassword;

public class ResetPasswordCommandHandler : ICommandHandler<ResetPasswordCommand, bool>
{
    readonly IAuthenticationService _authenticationService;
    readonly IUnitOfWork _unitOfWork;
    public ResetPasswordCommandHandler(IAuthenticationService authenticationService, IUnitOfWork unitOfWork)
    {
        _authenticationService = authenticationService;
        _unitOfWork = unitOfWork;
    }

    public async Task<Result<bool>> Handle(ResetPasswordCommand request, CancellationToken cancellationToken)
    {
        Result<bool> result = new Result<bool>(false, false, new Error("User.ResetPassword", "User does not exist"));
        result.SetMessage("User does not exist");

        try
        {
            var userResult = _authenticationService.GetUser(request.Email);
            Domain.Users.User? user = null;
            if(userResult.IsSuccess)
            {
                user = userResult.Value;
            }
            
            if(userResult.IsFailure || user is null)
            {
                return result;
            }
            
            user.Password = request.Password;
            // UnescapeDataString turns an escaped token such as "a%2Bb" into "a+b" before it is
            // passed on.
            var resetPasswordResponse = await _authenticationService.ResetPasswordAsync(user, Uri.UnescapeDataString(request.Token));

            if(resetPasswordResponse.IsFailure)
            {
                // Returning here means SaveChangesAsync is never called when the reset fails.
                return Result.Failure<bool>(resetPasswordResponse.Error);
            }
            
            await _unitOfWork.SaveChangesAsync(cancellationToken);
            result = new Result<bool>(true, resetPasswordResponse.IsSuccess, resetPasswordResponse.Error);
            result.SetMessage(resetPasswordResponse.Value.Message);
            return result;
        }
        catch(Exception ex)
        {
            Result<bool> exceptionResult = new Result<bool>(false, false, new Error("User.ResetPassword", ex.Message));
            exceptionResult.SetMessage(ex.Message);
            return exceptionResult;
        }
    }
}
