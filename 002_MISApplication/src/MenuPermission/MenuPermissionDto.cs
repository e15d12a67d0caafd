/*
 * Wraps a list of menu permission rows, starting empty rather than null.
 */
namespace MIS.Application.MenuPermission
{
    public class MenuPermissionDto
    {
        public List<MenuPermissionResponse> MenuPermissions = new();
    }
}
