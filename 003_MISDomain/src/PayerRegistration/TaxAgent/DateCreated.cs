namespace MIS.Domain.PayerRegistration.TaxAgent;

/// <summary>
/// Null when the record carries no creation date.
/// </summary>
public sealed record DateCreated(DateTime? Value);
