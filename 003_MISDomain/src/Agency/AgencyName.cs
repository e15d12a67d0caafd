namespace MIS.Domain.Agency;

/// <summary>
/// Defines the <see cref="AgencyName"/> as value object.
/// </summary>
public sealed record AgencyName(string Value);
