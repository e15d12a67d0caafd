namespace MIS.Domain.Menu;

/// <summary>
/// Defines the <see cref="IsVisible"/> as value object.
/// </summary>
public sealed record IsVisible(bool? Value);
