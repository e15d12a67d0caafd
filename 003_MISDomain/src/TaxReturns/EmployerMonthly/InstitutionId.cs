/*
 * Wraps an integer institution key; a separate type from EmployerAnnual.InstitutionId.
 */
namespace MIS.Domain.TaxReturns.EmployerMonthly;

public sealed record InstitutionId(int Value);
