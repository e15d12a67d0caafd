/*
 * Rejects a command whose UserId is null, using a fixed message.
 */
using FluentValidation;

namespace MIS.Application.UserRoles.DeleteUserRolesByUserId;

internal sealed class DeleteUserRolesByUserIdCommandValidator:AbstractValidator<DeleteUserRolesByUserIdCommand>
{
    public DeleteUserRolesByUserIdCommandValidator()
    {
        RuleFor(command => command.UserId).NotNull().WithMessage("User Id cannot be null");
    }
}
