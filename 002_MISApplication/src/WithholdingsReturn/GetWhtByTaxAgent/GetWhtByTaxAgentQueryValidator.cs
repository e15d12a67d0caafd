/*
 * Checks a withholding query for one tax agent: the agent identifier must be present, and both
 * dates must be set, no later than the present and in order.
 */
using FluentValidation;

namespace MIS.Application.WithholdingsReturn.GetWhtByTaxAgent;

/// <summary>
/// Validates <see cref="GetWhtByTaxAgentQuery"/> inputs.
/// </summary>
internal class GetWhtByTaxAgentQueryValidator : AbstractValidator<GetWhtByTaxAgentQuery>
{
	/// <summary>
	/// Initializes validation rules for transactions by tax agent queries.
	/// </summary>
	public GetWhtByTaxAgentQueryValidator()
	{
		RuleFor(query => query.AgentUtin)
			.NotEmpty().WithMessage("AgentUtin is required.");

		// The upper bound is DateTime.Now as read once, when this constructor runs.
		RuleFor(query => query.StartDate)
			.NotNull().WithMessage("FromDate is required.")
			.LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

		RuleFor(query => query.EndDate)
			.NotNull().WithMessage("ToDate is required.")
			.LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

		// Both dates must have values, so a missing date also fails here as well as in its NotNull
		// rule; equal dates pass.
		RuleFor(query => query)
			.Must(query => query.StartDate.HasValue && query.EndDate.HasValue && query.StartDate <= query.EndDate)
			.WithMessage("FromDate must be earlier than or equal to ToDate.");
	}
}
