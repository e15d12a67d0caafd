/*
 * Validates the categories query before it reaches its handler: both dates are required and not
 * later than now, and the range must not run backwards.
 */
using FluentValidation;

namespace MIS.Application.TaxCertificates.GetCertificateCategoriesByPayerTypeAsync;

internal class GetCertificateCategoriesByPayerTypeQueryValidator : AbstractValidator<GetCertificateCategoriesByPayerTypeQuery>
{
    public GetCertificateCategoriesByPayerTypeQueryValidator()
    {
        RuleFor(query => query.DateFrom)
            .NotNull()
            .WithMessage("FromDate is required.")
            .LessThanOrEqualTo(DateTime.Now)
            .WithMessage("FromDate cannot be in the future.");

        RuleFor(query => query.DateTo)
            .NotNull()
            .WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now)
            .WithMessage("ToDate cannot be in the future.");

        // Custom validation to ensure DateFrom <= DateTo
        RuleFor(query => query)
            .Must(q => q.DateFrom == null || q.DateTo == null || q.DateFrom <= q.DateTo)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
