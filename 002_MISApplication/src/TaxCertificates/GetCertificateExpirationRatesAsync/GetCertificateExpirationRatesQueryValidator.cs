/*
 * Validates the expiration-rates query: both dates are required, neither may be in the future, and
 * DateFrom may not be after DateTo.
 */
using FluentValidation;

namespace MIS.Application.TaxCertificates.GetCertificateExpirationRatesAsync;

internal class GetCertificateExpirationRatesQueryValidator : AbstractValidator<GetCertificateExpirationRatesQuery>
{
	public GetCertificateExpirationRatesQueryValidator()
	{
        // DateTime.Now is read once, when this constructor builds the rule, so the limit is that
        // moment rather than the time of each validation.
        RuleFor(query => query.DateFrom).NotNull().WithMessage("FromDate is required.").LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");
        RuleFor(query => query.DateTo).NotNull().WithMessage("ToDate is required.").LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");
        RuleFor(query => query).Must(query => query.DateFrom <= query.DateTo).WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
