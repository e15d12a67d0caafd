/*
 * Command carrying an email, a new password and a token, returning a bool.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;

namespace MIS.Application.Users.ResetPassword;

public sealed record ResetPasswordCommand(
    string Email,
    string Password,
    string Token) : ICommand<bool>;
