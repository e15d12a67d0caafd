/*
 * Provides EF Core access to roles through the application DbContext and trims descriptions to 256
 * characters before an add or update. Add, update and delete only change the context's tracked
 * state; none of these methods saves, so the caller must save the context for the changes to
 * persist. Lookups either use Find, which checks tracked entities first, or run an untracked
 * query.
 */
using Microsoft.EntityFrameworkCore;
using MIS.Domain.Users;
using MIS.Infrastructure.Contexts;

namespace MIS.Infrastructure.Repositories
{
    internal class RoleRepository : Repository<Role, RoleId>, IRoleRepository
    {

        private readonly DbSet<Role> _roles;

        public RoleRepository(ApplicationDbContext dbContext) : base(dbContext)
        {
            _roles = DbContext.Set<Role>();
        }

        public IEnumerable<Role> GetRoles()
        {
            return _roles.ToList();
        }

        public Role AddRole(Role role)
        {

            if (role.Description is not null)
            {
                // Keeps at most the first 256 characters, so a 300-character description becomes
                // its first 256 and a 10-character one is left unchanged.
                role.Description = role.Description[..Math.Min(role.Description.Length, 256)];
            }

            DbContext.Add(role);
            return role;
        }

        public Role UpdateRole(Role role)
        {
            if (role.Description is not null)
            {
                role.Description = role.Description[..Math.Min(role.Description.Length, 256)];
            }

            _roles.Attach(role);
            // Marking the role Modified makes EF Core write every mapped column on save, not just
            // the changed ones.
            _roles.Entry(role).State = EntityState.Modified;

            return role;
        }

        public Role? GetRole(int roleId, bool tracking = true)
        {
            if (tracking)
            {
                return DbContext.Find<Role>(new RoleId(roleId));
            }

            // This query goes to the database and returns a role the context does not track.
            return _roles.AsNoTracking().FirstOrDefault(item => item.Id.Value == roleId);
        }


        public Role? GetRole(int roleId) => GetRole(roleId, tracking: true);


        public void DeleteRole(int roleId)
        {
            var role = DbContext.Find<Role>(new RoleId(roleId));
            if (role is not null)
            {
                DbContext.Remove(role);
            }
            else
            {
                // A missing role throws here, whereas GetRole returns null for one.
                throw new KeyNotFoundException($"Role with ID {roleId} not found.");
            }
        }

        public Role? GetRoleByRoleName(string roleName)
        {
            return _roles.FirstOrDefault(item => item.Name == roleName);
        }
    }
}
