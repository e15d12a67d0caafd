namespace MIS.Domain.Agency;

/// <summary>
/// Defines the <see cref="LocationId"/> strongly-typed identifier.
/// </summary>
public sealed record LocationId(int Value);
