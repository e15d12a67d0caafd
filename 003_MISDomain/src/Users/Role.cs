using MIS.Domain.Abstractions;

namespace MIS.Domain.Users;

/// <summary>
/// A named role given to users through <see cref="UserRole"/> rows. Ids 1 to 8 are the seeded
/// system roles.
/// </summary>
public class Role : Entity<RoleId>
{
    public Role(string name)
    {
        Name = name;
    }

    private Role()
    {
    }

    /// <summary>
    /// The seeded "Registered Users" role (id 4) that every new user gets; a fresh instance each
    /// time, so no two contexts share one tracked object.
    /// </summary>
    public static Role Registered => new("Registered Users")
    {
        Id = new RoleId(4),
        Description = "Registered Users",
        IsAutoAssigned = true,
        IsSystem = true
    };

    public string Name { get; set; }

    public string? Description { get; set; }

    public bool? IsAutoAssigned { get; set; }

    public bool? IsSystem { get; set; }

    public string? CreatedBy { get; set; }

    public DateTime? CreatedOn { get; set; }

    public string? ModifiedBy { get; set; }

    public DateTime? ModifiedOn { get; set; }

    public ICollection<UserRole> UserRoles { get; private set; } = new List<UserRole>();

    public ICollection<RolePermission> RolePermissions { get; private set; } = new List<RolePermission>();
}
