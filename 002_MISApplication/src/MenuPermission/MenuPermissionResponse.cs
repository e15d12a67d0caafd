/*
 * Describes one menu permission row: which menu it covers, its URL and level, the access flags
 * granted, and the role or user it applies to.
 */
namespace MIS.Application.MenuPermission
{
    public sealed record MenuPermissionResponse(
        int MenuPermissionId,
        int MenuId,
        string MenuName,
        string MenuClientID,
        string ParentMenuClientID,
        string Url,
        int? Level,
        bool? AllowAccess,
        bool? DetailAccess,
        bool? DownloadAccess,
        int? RoleId,
        Guid? UserId,
        string RoleName,
        string UserName
    );
}
