namespace MIS.Domain.PayerRegistration.TaxAgent;

/// <summary>
/// Null when the record was never modified.
/// </summary>
public sealed record DateModified(DateTime? Value);
