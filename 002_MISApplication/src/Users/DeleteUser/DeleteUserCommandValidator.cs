/*
 * Requires a non-empty UserId; the handler checks whether it is a valid Guid.
 */
using FluentValidation;

namespace MIS.Application.Users.DeleteUser;

internal sealed class DeleteUserCommandValidator : AbstractValidator<DeleteUserCommand>

{
    public DeleteUserCommandValidator()
    {
        RuleFor(c => c.UserId)
           .NotEmpty();
        
    }
}
