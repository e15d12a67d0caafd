/*
 * Wraps the tax agent reference string; a separate type from the annual one.
 */
namespace MIS.Domain.TaxReturns.EmployerMonthly;

public sealed record TaxAgentReferenceNumber(string Value);
