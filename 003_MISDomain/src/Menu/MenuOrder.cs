namespace MIS.Domain.Menu;

/// <summary>
/// Defines the <see cref="MenuOrder"/> as value object.
/// </summary>
public sealed record MenuOrder(int Value);
