namespace MIS.Domain.PayerRegistration.TaxAgent;

/// <summary>
/// Who created the record; Taxpayer uses this one too.
/// </summary>
public sealed record CreatedBy(string Value);
