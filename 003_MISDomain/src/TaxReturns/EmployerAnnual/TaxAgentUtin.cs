/*
 * Wraps the tax agent's UTIN string; equality and hashing follow the wrapped text.
 */
namespace MIS.Domain.TaxReturns.EmployerAnnual;

public sealed record TaxAgentUtin(string Value);
