/*
 * Requires the enable-user command to carry a non-empty UserId.
 */
using FluentValidation;

namespace MIS.Application.Users.EnableUser;

internal sealed class EnableUserCommandValidator : AbstractValidator<EnableUserCommand>
{

    public EnableUserCommandValidator()
    {
        RuleFor(c => c.UserId).NotEmpty();
    }
}
