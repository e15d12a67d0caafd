namespace MIS.Application.Users.LogInUser;

/// <summary>
/// A menu as handed to clients, filled by MenuBuilder or by CopyFrom from the domain Menu: value
/// objects arrive as their plain values; Children holds the entries below it.
/// </summary>
public class MenuResponse
{
    public int MenuId { get; set; }
    public string? MenuClientID { get; set; }
    public string? ParentMenuClientID { get; set; }
    public string? MenuName { get; set; }
    public string? Url { get; set; }
    public bool? IsVisible { get; set; }
    public string? IconClass { get; set; }
    public int? ParentId { get; set; }
    public string? Description { get; set; }
    public bool? DisableLink { get; set; }
    public bool? IsSecure { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public int? RefreshInterval { get; set; }
    public string? PageHeadText { get; set; }
    public bool? PermanentRedirect { get; set; }
    public int? Level { get; set; }
    public bool? HasBeenPublished { get; set; }
    public List<MenuResponse>? Children { get; set; }
}
