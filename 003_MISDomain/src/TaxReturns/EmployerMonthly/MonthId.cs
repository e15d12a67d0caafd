/*
 * Wraps an integer month key; equal values give equal, interchangeable instances.
 */
namespace MIS.Domain.TaxReturns.EmployerMonthly;

public sealed record MonthId(int Value);
