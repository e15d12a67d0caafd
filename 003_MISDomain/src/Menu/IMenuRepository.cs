/*
 * Declares menu storage keyed by MenuId, with a lookup by a client id string. It also has queries
 * for the menus matched to a user, either alone or together with a set of role ids.
 */
using MIS.Domain.Users;

namespace MIS.Domain.Menu
{
    public interface IMenuRepository
    {
        Task<Menu> GetByIdAsync(MenuId menuId);
        Task<IEnumerable<Menu>> GetAllAsync();
        Task<Menu> GetByClientIdAsync(string menuClientID);
        Task AddAsync(Menu menu);
        Task UpdateAsync(Menu menu);
        Task DeleteAsync(MenuId menuId);
        Task<IEnumerable<Menu>> GetMenusByRoleIdsAndUserIdAsync(IEnumerable<RoleId> roleIds, UserId userId);
        Task<IEnumerable<Menu>> GetMenusByUserIdAsync(UserId userId);
    }
}
