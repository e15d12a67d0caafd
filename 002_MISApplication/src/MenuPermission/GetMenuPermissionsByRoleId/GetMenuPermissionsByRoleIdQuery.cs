/*
 * Query keyed by role ID, typed to return a sequence of MenuPermissionResponse.
 */
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.MenuPermission.GetMenuPermissionsByRoleId;

public sealed record GetMenuPermissionsByRoleIdQuery(
    int RoleID
) : IQuery<IEnumerable<MenuPermissionResponse>>;
