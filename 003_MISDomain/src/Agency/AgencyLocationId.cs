namespace MIS.Domain.Agency;

/// <summary>
/// Defines the <see cref="AgencyLocationId"/> strongly-typed identifier.
/// </summary>
public sealed record AgencyLocationId(string Value);
