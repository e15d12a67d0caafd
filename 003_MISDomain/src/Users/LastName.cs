namespace MIS.Domain.Users;

/// <summary>
/// Defines the <see cref="LastName"/> as value object.
/// </summary>
public sealed record LastName(string Value);
