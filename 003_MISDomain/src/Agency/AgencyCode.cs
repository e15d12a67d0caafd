namespace MIS.Domain.Agency;

/// <summary>
/// Defines the <see cref="AgencyCode"/> strongly-typed identifier: the agency code text.
/// </summary>
public sealed record AgencyCode(string Value);
