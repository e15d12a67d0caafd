/*
 * Defines no rules, so every GetAllUserRolesQuery passes validation.
 */
using FluentValidation;

namespace MIS.Application.UserRoles.GetAllUserRoles;

internal sealed class GetAllUserRolesQueryValidator: AbstractValidator<GetAllUserRolesQuery>
{
    public GetAllUserRolesQueryValidator()
    {
    }
}
