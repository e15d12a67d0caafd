/*
 * Positional record, so immutable with value equality, carrying a menu ID, three access flags, a
 * role ID and a user ID; its declared result is MenuPermissionResponse.
 */
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.MenuPermission.CreateMenuPermission;

public sealed record CreateMenuPermissionCommand(
    int MenuID,
    bool AllowAccess,
    bool DetailAccess,
    bool DownloadAccess,
    int RoleID,
    string UserID
) : ICommand<MenuPermissionResponse>;
