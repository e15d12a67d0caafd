/*
 * Checks a revenue-office certificate query before it is handled. Id must be non-empty, both dates
 * must be present and not after the current time, and DateFrom must be no later than DateTo. For
 * example, a DateFrom after DateTo fails only the last rule.
 */
using FluentValidation;

namespace MIS.Application.TaxCertificates.GetCertificateDetailsByRevenueOfficeIdAsync;

internal class GetCertificateDetailsByRevenueOfficeIdQueryValidator : AbstractValidator<GetCertificateDetailsByRevenueOfficeIdQuery>
{
	public GetCertificateDetailsByRevenueOfficeIdQueryValidator()
	{
        RuleFor(query => query.Id).NotEmpty().WithMessage("id is required.");
		RuleFor(query => query.DateFrom).NotNull().WithMessage("FromDate is required.").LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");
        RuleFor(query => query.DateTo).NotNull().WithMessage("ToDate is required.").LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");
        RuleFor(query => query).Must(query => query.DateFrom <= query.DateTo).WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
