/*
 * Validates an issuance-trends query with the same date rules as the expiration-rates query. Both
 * dates are required, neither may be after the constructor's reading of DateTime.Now, and DateFrom
 * may not be after DateTo. There is no Id rule.
 */
using FluentValidation;

namespace MIS.Application.TaxCertificates.GetCertificateIssuanceTrendsAsync;

internal class GetCertificateIssuanceTrendsQueryvalidator : AbstractValidator<GetCertificateIssuanceTrendsQuery>
{
	public GetCertificateIssuanceTrendsQueryvalidator()
	{
        RuleFor(query => query.DateFrom).NotNull().WithMessage("FromDate is required.").LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");
        RuleFor(query => query.DateTo).NotNull().WithMessage("ToDate is required.").LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");
        RuleFor(query => query).Must(query => query.DateFrom <= query.DateTo).WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
