namespace MIS.Domain.PayerRegistration.TaxAgent;

/// <summary>
/// Defines the <see cref="RegistrationNumber"/> as value object.
/// </summary>
public sealed record RegistrationNumber(string Value);
