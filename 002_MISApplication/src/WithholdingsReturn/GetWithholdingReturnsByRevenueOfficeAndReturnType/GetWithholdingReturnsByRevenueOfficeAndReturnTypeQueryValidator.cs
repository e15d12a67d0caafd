/*
 * Rejects the withholding-return list query when the office or return type is empty, when either
 * date is missing or in the future, or when the start date falls after the end date.
 */
using FluentValidation;

namespace MIS.Application.WithholdingsReturn.GetWithholdingReturnsByRevenueOfficeAndReturnType;

/// <summary>
/// Validator for GetWithholdingReturnsByRevenueOfficeAndReturnTypeQuery.
/// </summary>
internal class GetWithholdingReturnsByRevenueOfficeAndReturnTypeQueryValidator : AbstractValidator<GetWithholdingReturnsByRevenueOfficeAndReturnTypeQuery>
{
    public GetWithholdingReturnsByRevenueOfficeAndReturnTypeQueryValidator()
    {
        RuleFor(query => query.RevenueOfficeId)
            .NotEmpty().WithMessage("Revenue office ID is required.");
        RuleFor(query => query.TypeOfReturn)
            .NotEmpty().WithMessage("Type of return is required.");
        // DateTime.Now is read once when this rule is built, so the future check compares against
        // the validator's construction time.
        RuleFor(query => query.StartDate)
                    .NotNull().WithMessage("FromDate is required.")
                    .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

        RuleFor(query => query.EndDate)
            .NotNull().WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

        // Cross-field rule: a start on the 10th with an end on the 5th fails.
        RuleFor(query => query)
    .Must(query =>
        query.StartDate <= query.EndDate)
    .WithMessage("FromDate must be earlier than or equal to ToDate.");

    }
}
