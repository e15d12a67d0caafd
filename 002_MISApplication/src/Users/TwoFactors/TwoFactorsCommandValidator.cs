/*
 * Requires Email and Token to be non-empty; unlike log-out, the email format is not checked here.
 */
using FluentValidation;

namespace MIS.Application.Users.TwoFactors;
internal sealed class TwoFactorsCommandValidator : AbstractValidator<TwoFactorsCommand>
{
    public TwoFactorsCommandValidator()
    {
        RuleFor(c => c.Email).NotEmpty();

        RuleFor(c => c.Token).NotEmpty();
    }
}
