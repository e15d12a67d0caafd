/*
 * Requires all four fields to be non-empty and the confirmation to match the new password.
 */
using FluentValidation;

namespace MIS.Application.Users.ChangePassword;

internal sealed class ChangePasswordHandlerValidator : AbstractValidator<ChangePasswordCommand>
{
    public ChangePasswordHandlerValidator()
    {
        RuleFor(c => c.NewPassword).NotEmpty();
        RuleFor(c => c.CurrentPassword).NotEmpty();
        RuleFor(c => c.ConfirmNewPassword).NotEmpty();
        RuleFor(c => c.userIdentity).NotEmpty();
        // FluentValidation checks this rule separately from the NotEmpty rules, so two empty
        // passwords still pass it.
        RuleFor(c => c.ConfirmNewPassword).Equal(c => c.NewPassword).WithMessage("The new password and confirmation password do not match.");
    }
}
