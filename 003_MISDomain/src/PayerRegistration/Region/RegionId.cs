namespace MIS.Domain.PayerRegistration.Region;

/// <summary>
/// Defines the <see cref="RegionId"/> strongly-typed identifier.
/// </summary>
public sealed record RegionId(int Value);
