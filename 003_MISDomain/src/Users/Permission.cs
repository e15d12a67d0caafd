using MIS.Domain.Abstractions;

namespace MIS.Domain.Users;

/// <summary>
/// A named right that roles can hold through <see cref="RolePermission"/>.
/// </summary>
public sealed class Permission : Entity<PermissionId>
{
    public static readonly Permission UsersRead = new(new PermissionId(1), "users:read");

    public Permission(PermissionId id, string name) : base(id)
    {
        Name = name;
    }

    private Permission()
    {
    }

    public string Name { get; private set; }
}
