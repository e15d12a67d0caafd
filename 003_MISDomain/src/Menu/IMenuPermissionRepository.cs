/*
 * Declares storage for menu permissions keyed by an int. Permissions can be looked up by one user,
 * one role, a set of roles, or a set of roles together with a user.
 */
using MIS.Domain.Users;

namespace MIS.Domain.Menu;

public interface IMenuPermissionRepository
{
    Task<MenuPermission> GetByIdAsync(int menuPermissionId);
    Task<IEnumerable<MenuPermission>> GetAllAsync();
    Task AddAsync(MenuPermission menuPermission);
    Task UpdateAsync(MenuPermission menuPermission);
    Task DeleteAsync(int menuPermissionId);
    Task<IEnumerable<MenuPermission>> GetByUserIdAsync(UserId userId);
    Task<IEnumerable<MenuPermission>> GetByRoleIdAsync(RoleId roleId);
    Task<IEnumerable<MenuPermission>> GetByRoleIdsAsync(IEnumerable<RoleId> roleIds);
    Task<IEnumerable<MenuPermission>> GetByRoleIdsAndUserIdAsync(IEnumerable<RoleId> roleIds, UserId userId);
    /// <summary>
    /// Takes a raw int role id rather than the RoleId type that the lookup methods above use.
    /// </summary>
    Task DeleteByRolesIdAsync(int roleId);
    Task AddRangeAsync(List<MenuPermission> menuPermissions);
}
