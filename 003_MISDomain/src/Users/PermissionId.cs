namespace MIS.Domain.Users;

/// <summary>
/// Defines the <see cref="PermissionId"/> strongly-typed identifier.
/// </summary>
public sealed record PermissionId(int Value);
