namespace MIS.Domain.Apartments;

/// <summary>
/// Defines the <see cref="ApartmentId"/> strongly-typed identifier.
/// </summary>
public sealed record ApartmentId(Guid Value);
