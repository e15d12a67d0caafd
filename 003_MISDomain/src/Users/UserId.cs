namespace MIS.Domain.Users;

/// <summary>
/// Defines the <see cref="UserId"/> strongly-typed identifier.
/// </summary>
public sealed record UserId(Guid Value);
