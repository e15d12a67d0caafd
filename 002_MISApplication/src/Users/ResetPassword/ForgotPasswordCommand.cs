/*
 * Command carrying an email address and a reset-password URL, returning a bool result.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;

namespace MIS.Application.Users.ResetPassword;

public sealed record ForgotPasswordCommand(
    string Email,
    string UserResetPasswordUrl) : ICommand<bool>;
