/*
 * Logs a user in through the authentication service, saves the unit of work, and returns the
 * service's own Result with a message added. Any exception from either step becomes a failure with
 * code User.LoginUser and the exception text as both error and message.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;

namespace MIS.Application.Users.LogInUser;

internal sealed class LogInUserCommandHandler : ICommandHandler<LogInUserCommand, AuthenticationResponse>
{
    private readonly IAuthenticationService _authenticationService;
    private readonly IUnitOfWork _unitOfWork;

    public LogInUserCommandHandler(IAuthenticationService authenticationService, IUnitOfWork unitOfWork)
    {
        _authenticationService = authenticationService;
        _unitOfWork = unitOfWork;
    }

    public async Task<Result<AuthenticationResponse>> Handle(LogInUserCommand command, CancellationToken cancellationToken)
    {
        try
        {
            // The third argument is passed as true on every call; Email, Password and IsPersistent
            // come straight from the command.
            var response = await _authenticationService.LoginUserAsync(command.Email, command.Password, true, command.IsPersistent, cancellationToken);

            // Saved whatever the outcome: the last log-in time, the two-factor code and the
            // lockout or two-factor notifications are all staged by the service.
            await _unitOfWork.SaveChangesAsync(cancellationToken);

            // A failed log-in keeps the service's error unchanged and repeats its Name as the
            // message.
            response.SetMessage(response.IsSuccess ? "User logged in successfully" : response.Error.Name);
            return response;
        }
        catch (Exception ex)
        {
            var result = new Result<AuthenticationResponse>(null, false, new Error("User.LoginUser", ex.Message));
            result.SetMessage(ex.Message);
            return result;
        }
    }
}
