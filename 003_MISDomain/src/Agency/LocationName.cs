namespace MIS.Domain.Agency;

/// <summary>
/// Defines the <see cref="LocationName"/> as value object.
/// </summary>
public sealed record LocationName(string Value);
