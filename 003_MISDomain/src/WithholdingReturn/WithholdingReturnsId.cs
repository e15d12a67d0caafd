namespace MIS.Domain.WithholdingReturn;

/// <summary>
/// Defines the <see cref="WithholdingReturnsId"/> strongly-typed identifier.
/// </summary>
public sealed record WithholdingReturnsId(long Value);
