namespace MIS.Domain.PayerRegistration.TaxAgent;

/// <summary>
/// Short name of the organisation.
/// </summary>
public sealed record Abbrev(string Value);
