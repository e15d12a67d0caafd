/*
 * Checks a withholding summary query: both dates are required, neither may lie in the future, and
 * the start may not follow the end.
 */
using FluentValidation;

namespace MIS.Application.WithholdingsReturn.GetWhtSummary;

/// <summary>
/// Validates <see cref="GetWhtSummaryQuery"/> inputs.
/// </summary>
internal class GetWhtSummaryQueryValidator : AbstractValidator<GetWhtSummaryQuery>
{
	/// <summary>
	/// Initializes validation rules for withholding summary queries.
	/// </summary>
	public GetWhtSummaryQueryValidator()
	{
		// DateTime.Now is local time, read when the validator is built.
		RuleFor(query => query.StartDate)
			.NotNull().WithMessage("FromDate is required.")
			.LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

		RuleFor(query => query.EndDate)
			.NotNull().WithMessage("ToDate is required.")
			.LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

		// Equal dates pass; a start one day after the end fails, and so does a null date.
		RuleFor(query => query)
			.Must(query => query.StartDate.HasValue && query.EndDate.HasValue && query.StartDate <= query.EndDate)
			.WithMessage("FromDate must be earlier than or equal to ToDate.");
	}
}
