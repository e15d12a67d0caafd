namespace MIS.Domain.PayerRegistration.TaxAgent;

/// <summary>
/// Defines the <see cref="BusinessType"/> as value object.
/// </summary>
public sealed record BusinessType(string Value);
