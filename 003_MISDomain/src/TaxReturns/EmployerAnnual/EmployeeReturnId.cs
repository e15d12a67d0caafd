/*
 * Long identifier as a sealed record; an equal Value gives equal instances and equal hash codes.
 */
namespace MIS.Domain.TaxReturns.EmployerAnnual
{
	public sealed record EmployeeReturnId(long Value);
}
