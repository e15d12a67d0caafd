/*
 * Gives a long identifier its own type, so it cannot be passed where another id type is expected.
 */
namespace MIS.Domain.TaxReturns.EmployerAnnual
{
	public sealed record EmployeeAnnualReturnsId(long Value);
}
