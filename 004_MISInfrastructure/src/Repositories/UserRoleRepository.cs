/*
 * Reads and writes user-to-role assignments through the Entity Framework Core context held by the
 * base repository, and loads each assignment's Role and User with it. Add, update and delete only
 * change what the context tracks, so their effect reaches the database when the context is saved.
 * Single-assignment lookups come in tracked and no-tracking forms. The lookup by user also leaves
 * out assignments already marked for deletion in the context.
 */
using MIS.Domain.Users;
using MIS.Infrastructure.Contexts;
using Microsoft.EntityFrameworkCore;

namespace MIS.Infrastructure.Repositories
{
    internal class UserRoleRepository : Repository<UserRole, UserRoleId>, IUserRoleRepository
    {
        private DbSet<UserRole> _userRoles;
        private readonly IRoleRepository _roles;

        public UserRoleRepository(ApplicationDbContext dbContext, IRoleRepository roles)
            : base(dbContext)
        {
            _userRoles = DbContext.Set<UserRole>();
            _roles = roles;
        }

        public IEnumerable<UserRole> GetUserRoles()
        {
            return _userRoles
                .Include(item => item.Role)
                .Include(item => item.User)
                .ToList();
        }

        /// <summary>
        /// The deleted-state filter runs in memory after AsEnumerable, because the database does
        /// not know about tracked state. So after DeleteUserRoles and before a save, this returns
        /// an empty list for that user.
        /// </summary>
        public IEnumerable<UserRole> GetUserRoles(Guid userId)
        {
            return _userRoles
                .Include(item => item.Role)
                .Include(item => item.User)
                .Where(item => item.UserId == new UserId(userId))
                .AsEnumerable()
                // Assignments already removed in this unit of work no longer count as the user's.
                .Where(item => DbContext.Entry(item).State != EntityState.Deleted)
                .ToList();
        }

        public IEnumerable<UserRole> GetUserRoles(string roleName)
        {
            return _userRoles
                .Include(item => item.Role)
                .Include(item => item.User)
                .Where(item => item.Role.Name == roleName)
                .ToList();
        }

        /// <summary>
        /// The entity is only marked Added. The same instance is returned so the caller can read
        /// values filled in once the context is saved.
        /// </summary>
        public UserRole AddUserRole(UserRole userRole)
        {
            DbContext.Add(userRole);
            return userRole;
        }

        public UserRole UpdateUserRole(UserRole userRole)
        {
            // Setting the state attaches the entity if it is not tracked yet, and every mapped
            // column is written on save.
            _userRoles.Entry(userRole).State = EntityState.Modified;
            return userRole;
        }

        public UserRole? GetUserRole(int userRoleId)
        {
            return GetUserRole(userRoleId, tracking: true);
        }

        /// <summary>
        /// With tracking off, changes made to the result are not saved unless the entity is passed
        /// to UpdateUserRole.
        /// </summary>
        public UserRole? GetUserRole(int userRoleId, bool tracking)
        {
            if (tracking)
                return _userRoles
                    .Include(item => item.Role)
                    .Include(item => item.User)
                    .FirstOrDefault(item => item.Id!.Value == userRoleId);

            return _userRoles
                .AsNoTracking()
                .Include(item => item.Role)
                .Include(item => item.User)
                .FirstOrDefault(item => item.Id!.Value == userRoleId);
        }

        public UserRole? GetUserRole(Guid userId, int roleId)
        {
            return GetUserRole(userId, roleId, tracking: true);
        }

        public UserRole GetUserRole(Guid userId, int roleId, bool tracking)
        {
            if (tracking)
                return _userRoles
                    .Include(item => item.Role)
                    .Include(item => item.User)
                    .FirstOrDefault(item => item.UserId == new UserId(userId) && item.RoleId.Value == roleId);

            return _userRoles
                .AsNoTracking()
                .Include(item => item.Role)
                .Include(item => item.User)
                .FirstOrDefault(item => item.UserId == new UserId(userId) && item.RoleId.Value == roleId);
        }

        public void DeleteUserRole(int userRoleId)
        {
            // Find looks at entities the context already tracks before it queries the database.
            var userRole = _userRoles.Find(new UserRoleId(userRoleId));
            DbContext.Remove(userRole);
        }

        public void DeleteUserRoles(Guid userId)
        {
            // This query runs against the database, so assignments added but not yet saved are not
            // removed.
            foreach (var userRole in _userRoles
                .Where(item => item.UserId == new UserId(userId)))
                DbContext.Remove(userRole);
        }
    }
}
