/*
 * Rejects a create-role command whose Name is null, empty or its type's default.
 */
using FluentValidation;

namespace MIS.Application.Roles.AddRole;

internal sealed class CreateRoleCommandHandlerValidator : AbstractValidator<CreateRoleCommand>
{
    public CreateRoleCommandHandlerValidator()
    {
        RuleFor(c => c.Name).NotEmpty();
    }
}
