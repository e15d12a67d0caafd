using FluentValidation;

namespace MIS.Application.UserRoles.AddUserRole;

internal sealed class AddUserRoleCommandValidator: AbstractValidator<AddUserRoleCommand>
{
    public AddUserRoleCommandValidator()
    {
        // Guid and int are value types and can never be null, so these rules always pass; Guid.Empty
        // and 0 are accepted.
        RuleFor(command => command.UserId).NotNull().WithMessage("User Id cannot be null");
        RuleFor(command => command.RoleId).NotNull().WithMessage("Role Id cannot be null");
    }
}
