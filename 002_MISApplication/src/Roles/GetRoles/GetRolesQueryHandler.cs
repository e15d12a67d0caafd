/*
 * Lists roles from the repository as RoleResponse copies, leaving out any role whose name is in
 * UserRoleUtility.ExcludedRoles, and wraps the list in a successful Result. If the load, the
 * filter or a copy throws, the result is a failure with a null value and the exception message.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Helpers;
using MIS.Application.Users.LogInUser;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;

namespace MIS.Application.Roles.GetRoles;
internal sealed class GetRolesQueryHandler
    : IQueryHandler<GetRolesQuery, IEnumerable<RoleResponse>>
{
    private readonly IRoleRepository _roles;

    public GetRolesQueryHandler(IRoleRepository roles)
    {
        _roles = roles;
    }

    public async Task<Result<IEnumerable<RoleResponse>>> Handle(
        GetRolesQuery request,
        CancellationToken cancellationToken)
    {
        try
        {
            // GetRoles is called synchronously inside Task.Run so the handler has a task to await;
            // an exception it throws surfaces at this await.
            var roles = await Task.Run(() => _roles.GetRoles());

            List<RoleResponse> roleResponses = [];

            foreach (var r in roles.Where(r => !UserRoleUtility.ExcludedRoles.Contains(r.Name)))
            {
                RoleResponse roleResponse = new();
                roleResponse.CopyFrom(r);
                roleResponses.Add(roleResponse);
            }

            var result = new Result<IEnumerable<RoleResponse>>(roleResponses.AsEnumerable(), true, new Error("", ""));
            result.SetMessage(result.IsSuccess ? "User roles were retrived successfully" : result.Error.Name);
            return result;

        }
        catch (Exception ex)
        {
            var result = new Result<IEnumerable<RoleResponse>>(null, false, new Error("UserRole.GetRoles", ex.Message));
            result.SetMessage(ex.Message);
            return result;
        }
    }
}
