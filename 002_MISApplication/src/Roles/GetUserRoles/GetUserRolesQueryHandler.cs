/*
 * Lists a user's roles as RoleResponse objects. It drops entries that have no role and roles whose
 * names are in UserRoleUtility.ExcludedRoles. The user id arrives as a string and must parse as a
 * Guid before the repository is queried, while the validator only requires it to be non-empty. A
 * parse failure and any caught exception both come back as failed Results instead of being thrown.
 */
using FluentValidation;
using MediatR;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Helpers;
using MIS.Application.Users.LogInUser;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;

namespace MIS.Application.Roles.GetUserRoles;

internal sealed class GetUserRolessQueryHandler : IQueryHandler<GetUserRolesQuery, IEnumerable<RoleResponse>>
{
    private readonly IUserRoleRepository _userRoles;

    public GetUserRolessQueryHandler(IUserRoleRepository userRoles)
    {
        _userRoles = userRoles;
    }

    public async Task<Result<IEnumerable<RoleResponse>>> Handle(GetUserRolesQuery request, CancellationToken cancellationToken)
    {
        try
        {
            // A non-empty string that is not a Guid, such as "abc", passes validation but reaches
            // the failure branch below.
            if (Guid.TryParse(request.UserId, out Guid userId))
            {
                var userRoles = _userRoles.GetUserRoles(userId);

                var rolesResponse = new List<RoleResponse>();
                // Exclusion matches on the role's Name, so a role is hidden only when its name is
                // in the excluded set.
                foreach (var userRole in userRoles.Where(r => r.Role is not null && !UserRoleUtility.ExcludedRoles.Contains(r.Role.Name)))
                {
                    var role = userRole.Role;
                    if (role is not null)
                    {
                        var roleResponse = new RoleResponse();
                        roleResponse.CopyFrom(role);

                        rolesResponse.Add(roleResponse);
                    }
                }

                return Result.Success(rolesResponse.AsEnumerable());
            }
            else
            {
                return Result.Failure<IEnumerable<RoleResponse>>(new Error("GetUserRoles.Error","User not exists"));
            }
        }
        catch (Exception ex)
        {
            return Result.Failure<IEnumerable<RoleResponse>>(new Error("GetUserRoles.Error",ex.Message));
        }
    }
}

internal sealed class GetUserRolesQueryHandlerValidator : AbstractValidator<GetUserRolesQuery>
{
    public GetUserRolesQueryHandlerValidator()
    {
        RuleFor(c => c.UserId).NotEmpty();
    }
}
