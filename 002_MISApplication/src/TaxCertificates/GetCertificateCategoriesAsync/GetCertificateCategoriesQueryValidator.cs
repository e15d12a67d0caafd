/*
 * Requires both dates, forbids either date from being in the future, and requires DateFrom not to
 * be after DateTo.
 */
using FluentValidation;

namespace MIS.Application.TaxCertificates.GetCertificateCategoriesAsync;

internal class GetCertificateCategoriesQueryValidator : AbstractValidator<GetCertificateCategoriesQuery>
{
    public GetCertificateCategoriesQueryValidator()
    {
        RuleFor(query => query.DateFrom)
            .NotNull().WithMessage("FromDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

        RuleFor(query => query.DateTo)
            .NotNull().WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

        // This rule targets the whole query so it can compare the two dates. For example, a
        // DateFrom one day after DateTo fails, while equal dates pass.
        RuleFor(query => query)
            .Must(query => query.DateFrom <= query.DateTo)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
