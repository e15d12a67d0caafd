/*
 * Wraps the tax agent's UTIN string; a separate type from the annual one.
 */
namespace MIS.Domain.TaxReturns.EmployerMonthly;

public sealed record TaxAgentUtin(string Value);
