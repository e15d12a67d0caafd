namespace MIS.Domain.PayerRegistration.Region;

/// <summary>
/// Defines the <see cref="RegionName"/> as value object.
/// </summary>
public sealed record RegionName(string Value);
