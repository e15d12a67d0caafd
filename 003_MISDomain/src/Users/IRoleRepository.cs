/*
 * Provides synchronous role storage by int id or role name; one GetRole overload adds a tracking
 * flag.
 */
namespace MIS.Domain.Users;

public interface IRoleRepository
{
    IEnumerable<Role> GetRoles();
    Role AddRole(Role role);
    Role UpdateRole(Role role);
    Role GetRole(int roleId);
    Role GetRoleByRoleName(string roleName);
    Role GetRole(int roleId, bool tracking);
    void DeleteRole(int roleId);
}
