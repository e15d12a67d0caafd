namespace MIS.Domain.Agency;

/// <summary>
/// Defines the <see cref="LocationCode"/> as value object.
/// </summary>
public sealed record LocationCode(string Value);
