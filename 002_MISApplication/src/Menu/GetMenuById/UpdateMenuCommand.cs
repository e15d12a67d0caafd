/*
 * Bundles an update to one menu as a command whose handler replies with a MenuResponse.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.LogInUser;
namespace MIS.Application.Menu.GetMenuById;

/// <summary>
/// MenuId identifies the menu being updated; nullable values such as IsVisible or StartDate may be
/// left null.
/// </summary>
public sealed record UpdateMenuCommand(
    int MenuId,
    string MenuClientID,
    string ParentMenuClientID,
    string MenuName,
    string Url,
    bool? IsVisible,
    string IconClass,
    int? ParentId,
    string Description,
    bool? DisableLink,
    bool? IsSecure,
    DateTime? StartDate,
    DateTime? EndDate,
    int? RefreshInterval,
    string PageHeadText,
    bool? PermanentRedirect,
    int? Level,
    bool? ToBePublished
) : ICommand<MenuResponse>;
