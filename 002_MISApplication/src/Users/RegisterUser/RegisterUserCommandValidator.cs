/*
 * Declares FluentValidation rules for registration: names and branch non-empty, email well-formed,
 * password at least five characters.
 */
using FluentValidation;

namespace MIS.Application.Users.RegisterUser;

internal sealed class RegisterUserCommandValidator : AbstractValidator<RegisterUserCommand>
{
    public RegisterUserCommandValidator()
    {
        RuleFor(c => c.FirstName).NotEmpty();
        RuleFor(c => c.LastName).NotEmpty();
        RuleFor(c => c.Email).EmailAddress();
        RuleFor(c => c.Password).NotEmpty().MinimumLength(5);
        RuleFor(c => c.BranchId).NotEmpty();
    }
}
