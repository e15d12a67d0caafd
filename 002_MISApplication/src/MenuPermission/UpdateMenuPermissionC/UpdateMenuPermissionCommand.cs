/*
 * Command targeting one permission by ID; unlike creation it carries only AllowAccess, not the
 * detail or download flags.
 */
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.MenuPermission.UpdateMenuPermissionC;

public sealed record UpdateMenuPermissionCommand(
    int MenuPermissionID,
    bool AllowAccess,
    int RoleID,
    string UserID
) : ICommand<MenuPermissionResponse>;
