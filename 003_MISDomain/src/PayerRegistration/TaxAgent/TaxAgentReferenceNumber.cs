namespace MIS.Domain.PayerRegistration.TaxAgent;

/// <summary>
/// Key of a tax agent registration; organisational contacts and taxpayers point at it.
/// </summary>
public sealed record TaxAgentReferenceNumber(string Value);
