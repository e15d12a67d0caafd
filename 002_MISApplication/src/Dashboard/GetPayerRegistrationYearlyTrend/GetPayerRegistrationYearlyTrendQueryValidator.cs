/*
 * Rejects a yearly payer-registration query whose year is zero, because NotEmpty on an int fails
 * only for the default 0; any other value, even a negative one, passes.
 */
using FluentValidation;
using MIS.Application.Dashboard.GetPayerRegistrationTrend;

namespace MIS.Application.Dashboard.GetPayerRegistrationYearlyTrend;

internal class GetPayerRegistrationYearlyTrendQueryValidator : AbstractValidator<GetPayerRegistrationYearlyTrendQuery>
{
    public GetPayerRegistrationYearlyTrendQueryValidator()
    {
        RuleFor(query => query.Year)
            .NotEmpty()
            .WithMessage("Year is required.");
    }
}
