using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.Users.LogInUser;

/// <summary>
/// Logs a user in with e-mail and password; IsPersistent keeps the sign-in cookie across sessions.
/// </summary>
public sealed record LogInUserCommand(
    string Email,
    string Password,
    bool IsPersistent) : ICommand<AuthenticationResponse>;
