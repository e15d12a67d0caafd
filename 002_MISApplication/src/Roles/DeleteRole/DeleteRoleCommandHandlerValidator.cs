/*
 * Rejects a delete-role command whose RoleId is null, empty or its type's default value.
 */
using FluentValidation;

namespace MIS.Application.Roles.DeleteRole;

internal sealed class DeleteRoleCommandHandlerValidator : AbstractValidator<DeleteRoleCommand>
{
    public DeleteRoleCommandHandlerValidator()
    {
        RuleFor(c => c.RoleId).NotEmpty();
    }
}
