/*
 * Stores and queries menus and their permission rows through EF Core sets taken from the shared
 * ApplicationDbContext. Lookups by id or client key eagerly load child menus and permissions,
 * while the permission queries return distinct menus. Add and update first fill whichever parent
 * reference is missing from the other, then stage the entity. No method here calls SaveChanges, so
 * changes persist only when the context is saved.
 */
using Microsoft.EntityFrameworkCore;

using MIS.Domain.Menu;
using MIS.Domain.Users;
using MIS.Infrastructure.Contexts;
using MIS.Infrastructure.Repositories;

using Quartz.Util;

namespace MIS.Infrastructure.Menu;

internal class MenuRepository : Repository<Domain.Menu.Menu, MenuId>, IMenuRepository
{
    private readonly DbSet<Domain.Menu.Menu> _menus;
    private readonly DbSet<MenuPermission> _menuPermissions;
    public MenuRepository(ApplicationDbContext dbContext) : base(dbContext)
    {
        _menus = DbContext.Set<Domain.Menu.Menu>();
        _menuPermissions = DbContext.Set<MenuPermission>();
    }

    public async Task<Domain.Menu.Menu> GetByIdAsync(MenuId menuId)
    {
        var menu = await _menus.Include(m => m.ChildMenus).Include(m => m.MenuPermissions).SingleOrDefaultAsync(m => m.Id == menuId);
        // A missing id yields a new, empty Menu rather than null. Callers' null checks therefore
        // never fire, and an unsaved Menu can supply a blank client key.
        return menu ?? new Domain.Menu.Menu();
    }

    public async Task<IEnumerable<Domain.Menu.Menu>> GetAllAsync()
    {
        var menus = await _menus.Include(m => m.ChildMenus).Include(m => m.MenuPermissions).ToListAsync();
        return menus?.Any() == true ? menus : [];
    }

    public async Task<Domain.Menu.Menu> GetByClientIdAsync(string? menuClientID)
    {
        // A blank key returns an empty Menu, but an unknown non-blank key returns null from
        // FirstOrDefaultAsync.
        if (menuClientID.IsNullOrWhiteSpace())
        {
            return new Domain.Menu.Menu();
        }

        return await _menus.Where(x => x.MenuClientID == menuClientID).Include(m => m.ChildMenus).Include(m => m.MenuPermissions).FirstOrDefaultAsync();
    }

    public async Task AddAsync(Domain.Menu.Menu menu)
    {
        // The parent client key wins when it is set, and the found menu's Id overwrites ParentId.
        // Only when the key is blank is the client key copied from the menu found by ParentId.
        if (!string.IsNullOrWhiteSpace(menu.ParentMenuClientID))
        {
            var parentMenu = await GetByClientIdAsync(menu.ParentMenuClientID);
            if (parentMenu is not null)
            {
                menu.SetParent(parentMenu.Id);
            }
        }
        else if (menu.ParentId != null)
        {
            var parentMenu = await GetByIdAsync(menu.ParentId);
            if (parentMenu is not null)
            {
                menu.SetParentMenuClientID(parentMenu.MenuClientID);
            }
        }

        await _menus.AddAsync(menu);
    }

    public async Task UpdateAsync(Domain.Menu.Menu menu)
    {
        // Same parent reconciliation as AddAsync, so an update can move a menu by changing only
        // its parent client key.
        if (!string.IsNullOrWhiteSpace(menu.ParentMenuClientID))
        {
            var parentMenu = await GetByClientIdAsync(menu.ParentMenuClientID);
            if (parentMenu is not null)
            {
                menu.SetParent(parentMenu.Id);
            }
        }
        else if (menu.ParentId != null)
        {
            var parentMenu = await GetByIdAsync(menu.ParentId);
            if (parentMenu is not null)
            {
                menu.SetParentMenuClientID(parentMenu.MenuClientID);
            }
        }
        // Update only marks the menu for saving; nothing is written until the context saves.
        _menus.Update(menu);
    }

    public async Task DeleteAsync(MenuId menuId)
    {
        var existingMenu = await _menus.Include(m => m.ChildMenus).Include(m => m.MenuPermissions).SingleOrDefaultAsync(m => m.Id == menuId);
        if (existingMenu is not null)
        {
            _menus.Remove(existingMenu);
        }
    }
    #region MenuPermission
    public async Task<IEnumerable<Domain.Menu.Menu>> GetMenusByRoleIdsAndUserIdAsync(IEnumerable<RoleId> roleIds, UserId userId)
    {
        // A null or empty role list returns no menus, even when userId has its own permission
        // rows.
        if (roleIds?.Any() != true)
            return [];
  
        // Distinct collapses a menu granted through several roles and also to the user into one
        // entry.
        return await _menuPermissions
        .Where(mp => roleIds.Contains(mp.RoleID) || mp.UserID == userId)
        .Select(mp => mp.Menu)
        .Distinct()
        .ToListAsync();
    }

    public async Task<IEnumerable<Domain.Menu.Menu>> GetMenusByUserIdAsync(UserId userId)
    {
        if (userId == null)
            return [];
  
        // Distinct removes repeats when the user holds several permission rows on one menu.
        return await _menuPermissions
        .Where(mp => mp.UserID == userId )
        .Select(mp => mp.Menu)
        .Distinct()
        .ToListAsync();
    }

    #endregion

}
