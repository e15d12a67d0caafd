/*
 * Wraps an integer period key; a separate type from EmployerAnnual.PeriodId.
 */
namespace MIS.Domain.TaxReturns.EmployerMonthly;

public sealed record PeriodId(int Value);
