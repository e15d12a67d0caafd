/*
 * Validation rules for the date range query. Both dates must be present and not later than the
 * current local time, and the start date must not come after the end date.
 */
using FluentValidation;
using System;

namespace MIS.Application.TaxCertificates.GetCertificatesByDateRangeAsync
{
    internal class GetCertificatesByDateRangeQueryValidator
    : AbstractValidator<GetCertificatesByDateRangeQuery>
    {
        public GetCertificatesByDateRangeQueryValidator()
        {
            RuleFor(query => query.DateFrom)
                .NotNull().WithMessage("FromDate is required.")
                .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

            RuleFor(query => query.DateTo)
                .NotNull().WithMessage("ToDate is required.")
                .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

            // This rule is set on the whole query, so it compares both dates together. Equal dates
            // pass, so a range starting and ending on the same date is accepted.
            RuleFor(query => query)
                .Must(query => query.DateFrom <= query.DateTo)
                .WithMessage("FromDate must be earlier than or equal to ToDate.");

        }
    }
}
