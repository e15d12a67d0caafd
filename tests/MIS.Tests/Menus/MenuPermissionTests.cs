/*
 * Checks the menu permission commands by sending them through the ISender resolved from a fresh
 * scope of the shared host, then reading the stored row back through ApplicationDbContext. The
 * test first creates a menu of its own, so the lookup by MenuID finds only its permission. It
 * deletes both the permission and the menu in a finally block.
 */
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using MIS.Application.Menu.GetMenuById;
using MIS.Application.MenuPermission.CreateMenuPermission;
using MIS.Application.MenuPermission.UpdateMenuPermissionC;
using MIS.Domain.Menu;
using MIS.Infrastructure.Contexts;
using MIS.Tests.Support;

namespace MIS.Tests.Menus;

/// <summary>
/// The menu permission commands, which no route sends yet, through the app's own MediatR sender.
/// </summary>
[Collection(ApiCollection.Name)]
public sealed class MenuPermissionTests(ApiFactory api)
{
    [Fact]
    public async Task Update_applies_the_new_access_and_role()
    {
        using var scope = api.Services.CreateScope();
        var sender = scope.ServiceProvider.GetRequiredService<ISender>();
        var application = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        var menu = await sender.Send(new CreateMenuCommand("reports", null, "Reports", "/reports", true, null, null, null, null, null, null, null, null, null, null, 1, null));
        // When creation fails, the assertion message shows the error name.
        Assert.True(menu.IsSuccess, menu.Error.Name);
        // Wraps the new id in the MenuId type that entity queries compare against.
        var menuId = new MenuId(menu.Value.MenuId);
        try
        {
            // Role 4 (Registered Users) without access, then role 1 (Super User) with it.
            var created = await sender.Send(new CreateMenuPermissionCommand(menu.Value.MenuId, false, false, false, 4, ""));
            var updated = await sender.Send(new UpdateMenuPermissionCommand(created.Value.MenuPermissionId, true, 1, ""));
            Assert.True(updated.IsSuccess, updated.Error.Name);

            // AsNoTracking reads the row as stored in the database, not an entity the context may
            // already hold.
            var stored = await application.Set<MenuPermission>().AsNoTracking().SingleAsync(x => x.MenuID == menuId);
            Assert.True(stored.AllowAccess);
            Assert.Equal(1, stored.RoleID.Value);
        }
        finally
        {
            // Permissions go first because they hold the menu's id. Both deletes run directly in
            // the database.
            await application.Set<MenuPermission>().Where(x => x.MenuID == menuId).ExecuteDeleteAsync();
            await application.Set<Menu>().Where(x => x.Id == menuId).ExecuteDeleteAsync();
        }
    }
}
