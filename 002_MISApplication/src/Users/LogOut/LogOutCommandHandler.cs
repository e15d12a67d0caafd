/*
 * Handles a log-out command by looking up the user by email through the authentication service
 * and, if the lookup succeeds, signing that user out through the user context. Every path returns
 * a Result instead of throwing. A failed lookup returns a prepared failure, and any exception
 * becomes a failure that carries the exception's message.
 */
using MediatR;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using System.Threading;
using System.Threading.Tasks;

namespace MIS.Application.Users.LogOut;

public class LogOutCommandHandler
    : ICommandHandler<LogOutCommand, Unit>
{
    private readonly IUserContext _userContext;
    private readonly IAuthenticationService _authenticationService;


    public LogOutCommandHandler(
        IUserContext userContext,
        IAuthenticationService authenticationService)
    {
        _userContext = userContext;
        _authenticationService = authenticationService;
    }
    public async Task<Result<Unit>> Handle(
        LogOutCommand command,
        CancellationToken cancellationToken)
    {
        // Prepared failure returned when the lookup does not succeed; the lookup's own error is
        // not passed on.
        Result<Unit> result = new Result<Unit>(default, false, new Error("User.LogOut", $"User does not exist"));
        result.SetMessage("User does not exist");

        try
        {
            var response = _authenticationService.GetUser(command.Email);

            if (response.IsSuccess)
            {
                await _userContext.SignOutAsync(response.Value);
            }
            else
            {
                return result;
            }

            result = new Result<Unit>(default, true, new Error("", ""));
            // IsSuccess was just set to true, so the success message is always the one chosen.
            result.SetMessage(result.IsSuccess ? "User logged out successfully" : result.Error.Name);

            return result;
        }
        catch (System.Exception ex)
        {
            Result<Unit> failureResult = new Result<Unit>(default, false, new Error("User.LoginUser", ex.Message));
            failureResult.SetMessage(ex.Message);
            return failureResult;
        }
    }
}
