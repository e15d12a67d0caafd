/*
 * Requires the reset-password command's email, new password and token to be non-empty, with no
 * format or strength checks.
 */
using FluentValidation;

namespace MIS.Application.Users.ResetPassword;

internal sealed class ResetPasswordCommandValidator : AbstractValidator<ResetPasswordCommand>
{

    public ResetPasswordCommandValidator()
    {
        RuleFor(c => c.Email).NotEmpty();
        RuleFor(c => c.Password)
           .NotEmpty();

        RuleFor(c => c.Token)
           .NotEmpty();
    }
}
