/*
 * Defines the input for creating a menu entry as a command record whose result is a MenuResponse.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.LogInUser;

namespace MIS.Application.Menu.GetMenuById;
/// <summary>
/// Every parameter is nullable, so a caller may omit any value.
/// </summary>
public sealed record CreateMenuCommand(string? MenuClientID, string? ParentMenuClientID, string? MenuName, string? Url, bool? IsVisible, string? IconClass, int? ParentId, string? Description, bool? DisableLink, bool? IsSecure, DateTime? StartDate, DateTime? EndDate, int? RefreshInterval, string? PageHeadText, bool? PermanentRedirect, int? Level, bool? ToBePublished) : ICommand<MenuResponse>;
