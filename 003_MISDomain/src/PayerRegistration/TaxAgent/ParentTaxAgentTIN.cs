namespace MIS.Domain.PayerRegistration.TaxAgent;

/// <summary>
/// TIN of the parent agent, as text.
/// </summary>
public sealed record ParentTaxAgentTIN(string Value);
