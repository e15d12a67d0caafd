/*
 * Wraps an int identifier; two instances holding the same Value compare equal.
 */
namespace MIS.Domain.TaxReturns.DirectAssessments
{
	public sealed record DirectAssessmentId(int Value);
}
