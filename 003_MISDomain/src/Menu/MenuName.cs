namespace MIS.Domain.Menu;

/// <summary>
/// Defines the <see cref="MenuName"/> as value object.
/// </summary>
public sealed record MenuName(string Value);
