/*
 * Rejects a delete command whose UserRoleId is null, with a fixed message.
 */
using FluentValidation;

namespace MIS.Application.UserRoles.DeleteUserRole;

internal sealed class DeleteUserRoleCommandValidator:AbstractValidator<DeleteUserRoleCommand>
{
    public DeleteUserRoleCommandValidator()
    {
        RuleFor(command => command.UserRoleId).NotNull().WithMessage("User role Id cannot be null");
    }
}
