/*
 * Wraps the taxpayer's UTIN string; a distinct type from the agent's UTIN.
 */
namespace MIS.Domain.TaxReturns.EmployerAnnual;

public sealed record TaxPayerUtin(string Value);
