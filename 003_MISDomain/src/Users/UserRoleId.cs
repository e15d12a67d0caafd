namespace MIS.Domain.Users;

/// <summary>
/// Defines the <see cref="UserRoleId"/> strongly-typed identifier.
/// </summary>
public sealed record UserRoleId(int Value);
