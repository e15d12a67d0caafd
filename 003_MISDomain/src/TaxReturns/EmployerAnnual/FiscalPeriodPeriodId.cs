/*
 * Int identifier record whose value equality lets it serve directly as a dictionary or set key.
 */
namespace MIS.Domain.TaxReturns.EmployerAnnual
{
	public sealed record FiscalPeriodPeriodId(int Value);
}
