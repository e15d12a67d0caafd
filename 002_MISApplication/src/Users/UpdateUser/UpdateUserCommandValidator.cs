/*
 * Requires a non-empty user identity, non-empty first and last name values, and an email value
 * that is non-empty and in address form.
 */
using FluentValidation;
using MIS.Domain.Users;

namespace MIS.Application.Users.UpdateUser;
internal sealed class UpdateUserCommandValidator : AbstractValidator<UpdateUserCommand>
{
    public UpdateUserCommandValidator()
    {
        RuleFor(c => c.UserIdentity).NotEmpty();

        RuleFor(c => c.FirstName.Value)
            .NotEmpty();

        RuleFor(c => c.LastName.Value)
            .NotEmpty();

        RuleFor(c => c.Email.Value)
            .NotEmpty()
            .EmailAddress();
    }
}
