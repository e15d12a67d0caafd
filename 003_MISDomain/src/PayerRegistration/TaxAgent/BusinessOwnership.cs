namespace MIS.Domain.PayerRegistration.TaxAgent;

/// <summary>
/// Defines the <see cref="BusinessOwnership"/> as value object.
/// </summary>
public sealed record BusinessOwnership(string Value);
