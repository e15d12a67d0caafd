/*
 * Wraps a 64-bit key for a monthly return; compared by value.
 */
namespace MIS.Domain.TaxReturns.EmployerMonthly;

public sealed record EmployerMonthlyReturnsId(long Value);
