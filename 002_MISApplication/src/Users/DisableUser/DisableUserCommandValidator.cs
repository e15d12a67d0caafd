/*
 * Validates DisableUserCommand by requiring only that UserId is non-empty.
 */
using FluentValidation;

namespace MIS.Application.Users.DisableUser;

internal sealed class DisableUserCommandValidator : AbstractValidator<DisableUserCommand>
{
    public DisableUserCommandValidator()
    {
        RuleFor(c => c.UserId)
            .NotEmpty();
    }
}
