namespace MIS.Domain.Users;

/// <summary>
/// Defines the <see cref="RoleId"/> strongly-typed identifier; the Roles table keys are ints.
/// </summary>
public sealed record RoleId(int Value);
