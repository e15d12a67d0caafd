/*
 * Requires both summary dates, forbids either from being later than the current time, and requires
 * DateFrom not to come after DateTo.
 */
using FluentValidation;

namespace MIS.Application.TaxCertificates.GetSummaryDataAsync;
internal class GetSummaryDataQueryValidator : AbstractValidator<GetSummaryDataQuery>
{
    public GetSummaryDataQueryValidator()
    {
        RuleFor(query => query.DateFrom)
            .NotNull().WithMessage("FromDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

        RuleFor(query => query.DateTo)
            .NotNull().WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

        // A null date makes the lifted comparison false, so this rule also fails beside NotNull; a
        // from date two days after the to date fails only here.
        RuleFor(query => query)
            .Must(query => query.DateFrom <= query.DateTo)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
