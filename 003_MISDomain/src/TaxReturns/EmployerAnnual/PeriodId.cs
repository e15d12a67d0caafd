/*
 * Wraps an integer period key so it is not mixed with other integers.
 */
namespace MIS.Domain.TaxReturns.EmployerAnnual;

public sealed record PeriodId(int Value);
