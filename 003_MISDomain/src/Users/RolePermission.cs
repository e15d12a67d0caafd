namespace MIS.Domain.Users;

/// <summary>
/// Links a role to one permission; the pair is the key.
/// </summary>
public sealed class RolePermission
{
    public RoleId RoleId { get; set; }

    public PermissionId PermissionId { get; set; }

    public Role Role { get; set; }

    public Permission Permission { get; set; }
}
