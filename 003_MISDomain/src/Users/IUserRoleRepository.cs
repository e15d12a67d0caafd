/*
 * Declares synchronous storage for user-role links, addressed by their own int id, by user Guid
 * plus role id, by user, or by role name. Some overloads add a tracking flag.
 */
namespace MIS.Domain.Users;

public interface IUserRoleRepository
{
    IEnumerable<UserRole> GetUserRoles();
    IEnumerable<UserRole> GetUserRoles(Guid userId);
    IEnumerable<UserRole> GetUserRoles(string roleName);
    UserRole AddUserRole(UserRole userRole);
    UserRole UpdateUserRole(UserRole userRole);
    UserRole GetUserRole(int userRoleId);
    UserRole GetUserRole(int userRoleId, bool tracking);
    UserRole GetUserRole(Guid userId, int roleId);
    UserRole GetUserRole(Guid userId, int roleId, bool tracking);
    void DeleteUserRole(int userRoleId);
    /// <summary>
    /// Deletes by user Guid rather than by link id, making it the plural counterpart of
    /// DeleteUserRole.
    /// </summary>
    void DeleteUserRoles(Guid userId);
}
