/*
 * Validates the details-by-payer-type query: PayerType must be non-empty, both dates are required
 * and not later than now, and the start must not follow the end.
 */
using FluentValidation;

namespace MIS.Application.TaxCertificates.GetCertificateDetailsByPayerTypeAsync;

internal class GetCertificateDetailsByPayerTypeQueryValidator : AbstractValidator<GetCertificateDetailsByPayerTypeQuery>
{
    public GetCertificateDetailsByPayerTypeQueryValidator()
    {
        RuleFor(query => query.PayerType)
            .NotEmpty()
            .WithMessage("PayerType is required.");

        // Each date bound compares against DateTime.Now, read once when this constructor runs. The
        // cross-field rule below skips null dates because these NotNull rules already report them.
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
