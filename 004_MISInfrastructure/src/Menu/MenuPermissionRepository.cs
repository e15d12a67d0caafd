/*
 * Reads and writes menu permission rows through Entity Framework Core, each permission linking a
 * menu to a role and, in some queries, to a user. Both sets come from the one context passed to
 * the constructor, so adds, updates and removals here are only tracked by that context; nothing in
 * these methods saves them. The read methods eagerly load the menu and role, and some also load
 * the role's user roles or the permission's user, so callers can use those navigations without
 * further queries. Per-user reads first look up the user's roles.
 */
using Microsoft.EntityFrameworkCore;
using MIS.Domain.Menu;
using MIS.Domain.Users;
using MIS.Infrastructure.Contexts;
using MIS.Infrastructure.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MIS.Infrastructure.Menu;

internal class MenuPermissionRepository : Repository<MenuPermission, MenuPermissionId>, IMenuPermissionRepository
{
    /// <summary>
    /// Both sets are taken from the base class's DbContext in the constructor and are used by every
    /// method.
    /// </summary>
    private readonly DbSet<MenuPermission> _menuPermissions;
    private readonly DbSet<UserRole> _userRoles;

    public MenuPermissionRepository(ApplicationDbContext dbContext) : base(dbContext)
    {
        _menuPermissions = DbContext.Set<MenuPermission>();
        _userRoles = DbContext.Set<UserRole>();
    }

    /// <summary>
    /// Wraps the raw int in a MenuPermissionId so the comparison matches the key type; returns null
    /// when no row has that id.
    /// </summary>
    public async Task<MenuPermission> GetByIdAsync(int menuPermissionId)
    {
        return await _menuPermissions
            .Include(mp => mp.Menu)
            .Include(mp => mp.Role)
                .ThenInclude(r => r.UserRoles)  // Make sure we load the role's user roles
            .FirstOrDefaultAsync(mp => mp.Id == new MenuPermissionId(menuPermissionId));
    }

    public async Task<IEnumerable<MenuPermission>> GetAllAsync()
    {
        return await _menuPermissions
            .Include(mp => mp.Menu)
            .Include(mp => mp.Role)
                .ThenInclude(r => r.UserRoles)
            .ToListAsync();
    }

    public async Task AddAsync(MenuPermission menuPermission)
    {
        await _menuPermissions.AddAsync(menuPermission);
    }

    public async Task UpdateAsync(MenuPermission menuPermission)
    {
        _menuPermissions.Update(menuPermission);
    }

    public async Task DeleteAsync(int menuPermissionId)
    {
        // Loads the permission, with its includes, before removing it; an unknown id leaves the
        // context unchanged.
        var menuPermission = await GetByIdAsync(menuPermissionId);
        if (menuPermission != null)
        {
            _menuPermissions.Remove(menuPermission);
        }
    }

    public async Task DeleteByRolesIdAsync(int roleId)
    {
        // Loads every permission of the role and marks them all removed; a role with none removes
        // nothing.
        var menuPermissions = await _menuPermissions
            .Where(mp => mp.RoleID == new RoleId(roleId))
            .ToListAsync();

        _menuPermissions.RemoveRange(menuPermissions);
    }

    public async Task AddRangeAsync(List<MenuPermission> menuPermissions)
    {
        await _menuPermissions.AddRangeAsync(menuPermissions);
    }

    public async Task<IEnumerable<MenuPermission>> GetByUserIdAsync(UserId userId)
    {
        // Role is included so its name can be checked below.
        var userRoles = await _userRoles
            .Where(ur => ur.UserId == userId)
            .Include(ur => ur.Role)
                .ToListAsync();

        // If user has Super Admin role, return all permissions
        if (userRoles.Any(ur => ur.Role != null && ur.Role.Name == "Super Admin"))
        {
            // A user holding a role named "Super Admin" gets every permission, whatever its role
            // or user, with only Menu and Role loaded.
            return await _menuPermissions
        .Include(mp => mp.Menu)
        .Include(mp => mp.Role)
        .ToListAsync();
        }

        // Otherwise, get permissions for the user's roles
        var roleIds = userRoles.Where(ur => ur.Role != null).Select(ur => ur.RoleId).ToList();

        // Only user roles whose Role was loaded give a role id here.
        IQueryable<MenuPermission> query = _menuPermissions
            .Include(mp => mp.Menu)
            .Include(mp => mp.Role);

        // For a user with roles 3 and 5 this returns permissions whose RoleID is 3 or 5. A user
        // with no roles gets an empty list. Permissions tied directly to the user by UserID are
        // not matched.
        query = query.Where(mp => mp.RoleID != null && roleIds.Contains(mp.RoleID));

        return await query.ToListAsync();
    }

    public async Task<IEnumerable<MenuPermission>> GetByRoleIdAsync(RoleId roleId)
    {
        // Unlike the per-user read, this also loads the permission's User.
        return await _menuPermissions
            .Include(mp => mp.Menu)
            .Include(mp => mp.Role)
            .Include(mp => mp.User)  // Important: Include user information
            .Where(mp => mp.RoleID == roleId)
            .ToListAsync();
    }

    public async Task<IEnumerable<MenuPermission>> GetByRoleIdsAsync(IEnumerable<RoleId> roleIds)
    {
        // A null or empty list returns an empty sequence without querying the database.
        if (roleIds == null || !roleIds.Any())
            return Enumerable.Empty<MenuPermission>();

        return await _menuPermissions
            .Include(mp => mp.Menu)
            .Include(mp => mp.Role)
            .Include(mp => mp.User)  // Important: Include user information
            .Where(mp => roleIds.Contains(mp.RoleID))
            .ToListAsync();
    }

    public async Task<IEnumerable<MenuPermission>> GetByRoleIdsAndUserIdAsync(IEnumerable<RoleId> roleIds, UserId userId)
    {
        // This check runs before the user test, so with no roles the result is empty even if
        // permissions are assigned to userId.
        if (roleIds == null || !roleIds.Any())
            return Enumerable.Empty<MenuPermission>();

        // A permission matches if its role is in the list or it is assigned to the user. For roles
        // {2} and user 7, rows with RoleID 2 and rows with UserID 7 are both returned.
        return await _menuPermissions
            .Include(mp => mp.Menu)
            .Include(mp => mp.Role)
            .Include(mp => mp.User)  // Important: Include user information
            .Where(mp => roleIds.Contains(mp.RoleID) || mp.UserID == userId)
            .ToListAsync();
    }

}
