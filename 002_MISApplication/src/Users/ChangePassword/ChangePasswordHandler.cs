/*
 * Changes a user's password by passing the identity and all three password fields to the
 * authentication service, then setting the result's message. A success gets a fixed message, and a
 * failure reuses its error's Name as the message. Any exception is caught and returned as a failed
 * Result under the code User.ChangePassword.
 */
using FluentValidation;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;

namespace MIS.Application.Users.ChangePassword;

internal class ChangePasswordHandler : ICommandHandler<ChangePasswordCommand, bool>
{
    private readonly IAuthenticationService _authenticationService;
   
    public ChangePasswordHandler(
        IAuthenticationService authenticationService )
    {
        _authenticationService = authenticationService;
    }

    public async Task<Result<bool>> Handle(ChangePasswordCommand command, CancellationToken cancellationToken)
    {
        var errorCode = "User.ChangePassword";

        try
        {
            var result = await _authenticationService.ChangePasswordAsync(command.userIdentity, command.CurrentPassword, command.NewPassword, command.ConfirmNewPassword);
          
            result.SetMessage(result.IsSuccess ? "Password changed successfully" : result.Error.Name);
            return result;
        }
        catch (Exception ex)
        {
            // The exception text is used for both the error and the result message.
            var errorResult = new Result<bool>(false, false, new Error(errorCode, ex.Message));
            errorResult.SetMessage(ex.Message);
            return errorResult;
        }
    }
}
