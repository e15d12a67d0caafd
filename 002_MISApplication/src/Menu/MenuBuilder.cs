/*
 * Turns a flat list of menu entities into a tree of MenuResponse objects and returns only the
 * top-level menus.
 */
using MIS.Application.Users.LogInUser;
using MIS.Domain.Menu;

namespace MIS.Application.Menu;

public static class MenuBuilder
{
    /// <summary>
    /// Works in one pass over the input. When a child is met before its parent, a placeholder
    /// response is created for the parent. When the parent's own entry comes up later, it takes
    /// over the placeholder's Children list. Example: input [C with ParentId 1, A with Id 1 and no
    /// parent]. C creates a placeholder for 1 holding [C]. A then takes over [C] and is added as a
    /// root. Roots and children keep their input order.
    /// </summary>
    public static IEnumerable<MenuResponse> BuildMenuHierarchy(IEnumerable<Domain.Menu.Menu> menus)
    {
        // Used to find a parent entity by ParentId; ToDictionary throws if two menus share an id.
        var menuDict = menus.ToDictionary(m => m.Id, m => m);
        var rootMenus = new List<MenuResponse>();
        // Holds the response built so far for each menu id, whether it came from a menu's own
        // entry or was created as a placeholder parent.
        var responseDict = new Dictionary<object, MenuResponse>();

        foreach (var menu in menus)
        {
            var current = new MenuResponse
            {
                MenuClientID = menu.MenuClientID,
                ParentMenuClientID = menu.ParentMenuClientID,
                MenuId = menu.Id.Value,
                MenuName = menu.MenuName.Value,
                Url = menu.Url == null ? "" : menu.Url.Value,
                IsVisible = menu.IsVisible == null ? true : menu.IsVisible.Value,
                IconClass = menu.IconClass,
                ParentId = menu.ParentId?.Value,
                Description = menu.Description,
                DisableLink = menu.DisableLink ?? false,
                IsSecure = menu.IsSecure,
                StartDate = menu.StartDate,
                EndDate = menu.EndDate,
                RefreshInterval = menu.RefreshInterval,
                PageHeadText = menu.PageHeadText,
                PermanentRedirect = menu.PermanentRedirect,
                Level = menu.Level,
                HasBeenPublished = menu.HasBeenPublished,
            };

            // A placeholder exists only if an earlier child already named this menu as its parent;
            // its Children list is kept so those children are not lost.
            if (responseDict.TryGetValue(menu.Id, out var placeholder))
            {
                current.Children = placeholder.Children;
            }
            responseDict[menu.Id] = current;

            if (menu.ParentId is null)
            {
                rootMenus.Add(current);
            }
            else
            {
                // A menu whose parent id is not among the input menus is neither a root nor
                // attached to anything, so it is left out of the result.
                if (menuDict.TryGetValue(menu.ParentId, out var parent))
                {
                    // A parent already built (as an entry or for an earlier child) takes the child.
                    var parentMenu = responseDict.TryGetValue(parent.Id, out var builtParent) ? builtParent : new MenuResponse
                    {
                        MenuClientID = menu.MenuClientID,
                        ParentMenuClientID = menu.ParentMenuClientID,
                        MenuId = parent.Id.Value,
                        MenuName = parent.MenuName.Value,
                        Url = parent.Url?.Value,
                        IsVisible = parent.IsVisible?.Value,
                        IconClass = parent.IconClass,
                        ParentId = parent.ParentId?.Value,
                        Description = parent.Description,
                        DisableLink = menu.DisableLink ?? false,
                        IsSecure = parent.IsSecure,
                        StartDate = parent.StartDate,
                        EndDate = parent.EndDate,
                        RefreshInterval = parent.RefreshInterval,
                        PageHeadText = parent.PageHeadText,
                        PermanentRedirect = parent.PermanentRedirect,
                        Level = parent.Level,
                        HasBeenPublished = parent.HasBeenPublished,
                    };
                    // Storing the placeholder lets later siblings reuse it and lets the parent's
                    // own entry take over its children.
                    responseDict[parent.Id] = parentMenu;

                    parentMenu.Children ??= new List<MenuResponse>();
                    parentMenu.Children.Add(current);
                }
            }
        }
        return rootMenus;
    }
}
