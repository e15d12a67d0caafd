namespace MIS.Domain.PayerRegistration.TaxAgent;

/// <summary>
/// Stored as text, like IsRegConfirmed and Ispulled.
/// </summary>
public sealed record ReclassificationUpdated(string Value);
