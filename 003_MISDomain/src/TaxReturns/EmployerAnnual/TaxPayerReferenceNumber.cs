/*
 * Wraps the taxpayer reference string so it is not passed as an agent reference.
 */
namespace MIS.Domain.TaxReturns.EmployerAnnual;

public sealed record TaxPayerReferenceNumber(string Value);
