namespace MIS.Domain.PayerRegistration.TaxAgent;

/// <summary>
/// Null when the registration date was never recorded.
/// </summary>
public sealed record RegistrationDate(DateTime? Value);
