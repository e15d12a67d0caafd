using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.MenuPermission.CreateMenuPermissionByArray;

/// <summary>
/// The whole set of menu permissions of one role; each entry's MenuId and access flags are read,
/// its other fields are ignored.
/// </summary>
public sealed record CreateMenuPermissionArrayCommand(
    int RoleID,
    List<MenuPermissionResponse> MenuPermissions
) : IQuery<List<MenuPermissionResponse>>;
