/*
 * Requires a non-empty UserId; whether it is a valid Guid is checked in the handler.
 */
using FluentValidation;

namespace MIS.Application.Users.AutoVerifyEmail;

internal sealed class AutoVerifyEmailCommandValidator : AbstractValidator<AutoVerifyEmailCommand>
{
    public AutoVerifyEmailCommandValidator()
    {
        RuleFor(c => c.UserId)
            .NotEmpty();
    }
}
