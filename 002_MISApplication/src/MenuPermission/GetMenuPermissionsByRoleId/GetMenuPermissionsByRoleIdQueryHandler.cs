/*
 * Returns every menu permission stored for a role, flattened into MenuPermissionResponse objects
 * that combine permission flags with details of the related menu, role and user. The raw role ID
 * from the query is wrapped in a RoleId before the repository lookup, and any exception is turned
 * into a "MenuPermission.GetByRoleId" failure.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Menu;
using MIS.Domain.Users;

namespace MIS.Application.MenuPermission.GetMenuPermissionsByRoleId;

/// <summary>
/// Handles the GetMenuPermissionsByRoleIdQuery request.
/// </summary>
internal sealed class GetMenuPermissionsByRoleIdQueryHandler
    : IQueryHandler<GetMenuPermissionsByRoleIdQuery, IEnumerable<MenuPermissionResponse>>
{
    private readonly IMenuPermissionRepository _repository;
    public GetMenuPermissionsByRoleIdQueryHandler(IMenuPermissionRepository repository)
    {
        _repository = repository;
    }

    public async Task<Result<IEnumerable<MenuPermissionResponse>>> Handle(GetMenuPermissionsByRoleIdQuery query, CancellationToken cancellationToken)
    {
        try
        {
            var menuPermissions = await _repository.GetByRoleIdAsync(new RoleId(query.RoleID));
            // An empty list still counts as success. Missing menu data maps to empty strings,
            // while Level and the role and user fields become null. Select is deferred, so the
            // projection runs only when the caller enumerates the result.
            var result =Result.Success(menuPermissions.Select(
                p => new MenuPermissionResponse(
                p.Id.Value
                , p.MenuID.Value
                , p.Menu?.MenuName.Value ?? string.Empty
                , p.Menu?.MenuClientID ?? string.Empty
                , p.Menu?.ParentMenuClientID ?? string.Empty
                , p.Menu?.Url?.Value ?? string.Empty
                , p.Menu?.Level
                , p.AllowAccess
                , p.DetailAccess
                , p.DownloadAccess
                , p.RoleID?.Value
                , p.UserID?.Value
                , p.Role?.Name
                , p.User?.DisplayName
                )
            ));
            result.SetMessage("The menu permissions retrieved successfully");
            return result;
        }
        catch (Exception ex)
        {
            return Result.Failure<IEnumerable<MenuPermissionResponse>>(new Error("MenuPermission.GetByRoleId", ex.Message));
        }
    }
}
