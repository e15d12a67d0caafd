/*
 * Wraps the tax agent reference string; two instances with equal text are equal.
 */
namespace MIS.Domain.TaxReturns.EmployerAnnual;

public sealed record TaxAgentReferenceNumber(string Value);
