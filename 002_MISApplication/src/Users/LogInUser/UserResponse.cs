namespace MIS.Application.Users.LogInUser;

/// <summary>
/// A user as handed to clients, filled by CopyFrom from the domain User: value objects arrive as
/// their plain values, and the password and two-factor code are never carried.
/// </summary>
public class UserResponse
{
    public Guid Id { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? Email { get; set; }
    public string? Username { get; set; }
    public string? DisplayName { get; set; }
    public string? PhoneNumber { get; set; }
    public string? BranchID { get; set; }
    public string? IdentityId { get; set; }
    public bool SuppressNotification { get; set; }
    public bool TwoFactorRequired { get; set; }
    public DateTime? LastLoginOn { get; set; }
    public bool IsDeleted { get; set; }
    public DateTime CreatedOn { get; set; }
    public DateTime? ModifiedOn { get; set; }
    public bool EmailConfirmed { get; set; }
    public bool IsAuthenticated { get; set; }
    public List<RoleResponse> Roles { get; set; } = new();
    public List<string> LocationCodes { get; set; } = new();
    public List<string> AgencyCodes { get; set; } = new();
}
