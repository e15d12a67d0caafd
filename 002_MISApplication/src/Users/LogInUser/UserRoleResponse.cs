namespace MIS.Application.Users.LogInUser;

/// <summary>
/// One role assignment with the names of its role and user.
/// </summary>
public class UserRoleResponse
{
    public int UserRoleId { get; set; }
    public Guid UserId { get; set; }
    public int RoleId { get; set; }
    public string? RoleName { get; set; }
    public string? RoleDescription { get; set; }
    public DateTime? AssignedAt { get; set; }
    public string? UserName { get; set; }
    public string? UserEmail { get; set; }
}
