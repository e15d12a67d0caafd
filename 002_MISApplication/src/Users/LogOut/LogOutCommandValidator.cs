/*
 * Rejects log-out commands whose Email is empty or is not in email-address form.
 */
using FluentValidation;

namespace MIS.Application.Users.LogOut;
internal sealed class LogOutCommandValidator : AbstractValidator<LogOutCommand>
{
    public LogOutCommandValidator()
    {
        RuleFor(c => c.Email)
            .NotEmpty()
            .EmailAddress();
    }
}
