/*
 * Answers a request for yearly payee tax return summaries over a date range. The validator
 * requires both dates, rejects dates in the future, and requires the start not to fall after the
 * end. The handler then passes the two dates straight to the tax return service and wraps the
 * summaries in a Result with a message.
 */
using FluentValidation;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetYearlyPayeeReturns;

public sealed record GetYearlyPayeeReturnsQuery(DateTime? StartDate, DateTime? EndDate) : IQuery<IEnumerable<TaxOfficeTaxReturnSummaryDto>>;

internal class GetYearlyPayeeReturnsQueryHandler : IQueryHandler<GetYearlyPayeeReturnsQuery, IEnumerable<TaxOfficeTaxReturnSummaryDto>>
{
    private readonly ITaxReturnService _taxReturnService;
    private readonly IUserContext _userContext;

    public GetYearlyPayeeReturnsQueryHandler(ITaxReturnService taxReturnService, IUserContext userContext)
    {
        _taxReturnService = taxReturnService;
        _userContext = userContext;
    }

    public async Task<Result<IEnumerable<TaxOfficeTaxReturnSummaryDto>>> Handle(GetYearlyPayeeReturnsQuery query, CancellationToken cancellationToken)
    {
        // The code is shared by both failure results, so each one reports the same error code.
        var errorCode = "YearlyPayeeReturns.GetYearlyPayeeReturns";
        var result = new Result<IEnumerable<TaxOfficeTaxReturnSummaryDto>>(null, false, new Error(errorCode, "Unable to retrieve yearly payee returns"));

        try
        {
            var yearlyReturnSummaries = await _taxReturnService.GetTaxOfficeReturnsByYearlyPayeeAndDateRangeAsync(query.StartDate, query.EndDate);
            result = new Result<IEnumerable<TaxOfficeTaxReturnSummaryDto>>(yearlyReturnSummaries, true, new Error("", ""));

            result.SetMessage("Yearly payee returns retrieved successfully");
        }
        catch (Exception ex)
        {
            // Any exception from the service becomes a failed result whose error description and
            // message are both the exception text, and nothing is rethrown.
            result = new Result<IEnumerable<TaxOfficeTaxReturnSummaryDto>>(null, false, new Error(errorCode, ex.Message));
            result.SetMessage(ex.Message);
        }

        return result;
    }
}

internal class GetYearlyPayeeReturnsQueryValidator : AbstractValidator<GetYearlyPayeeReturnsQuery>
{
    public GetYearlyPayeeReturnsQueryValidator()
    {
        RuleFor(query => query.StartDate)
            .NotNull().WithMessage("FromDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("FromDate cannot be in the future.");

        RuleFor(query => query.EndDate)
            .NotNull().WithMessage("ToDate is required.")
            .LessThanOrEqualTo(DateTime.Now).WithMessage("ToDate cannot be in the future.");

        // A lifted comparison of nullable DateTime values yields false when either date is null,
        // so a missing date also triggers this message alongside the NotNull one.
        RuleFor(query => query)
            .Must(query => query.StartDate <= query.EndDate)
            .WithMessage("FromDate must be earlier than or equal to ToDate.");
    }
}
