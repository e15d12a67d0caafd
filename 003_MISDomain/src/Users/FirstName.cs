namespace MIS.Domain.Users;

/// <summary>
/// Defines the <see cref="FirstName"/> as value object.
/// </summary>
public sealed record FirstName(string Value);
