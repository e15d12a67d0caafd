/*
 * Fetches tax office return summaries for a date range and wraps them in a Result. Unlike the
 * category lookup, it passes only the two dates, with no user agency or location filter.
 * Exceptions from the service are caught and returned as a failed Result whose error and message
 * both carry the exception text.
 */
using FluentValidation;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetTaxOfficeReturnByDateRange;

internal class GetTaxOfficeReturnByDateRangeQueryHandler : IQueryHandler<GetTaxOfficeReturnByDateRangeQuery, IEnumerable<TaxOfficeTaxReturnSummaryDto>>
{
    private readonly ITaxReturnService _taxReturnService;


    public GetTaxOfficeReturnByDateRangeQueryHandler(ITaxReturnService taxReturnService)
    {
        _taxReturnService = taxReturnService;

    }
    public async Task<Result<IEnumerable<TaxOfficeTaxReturnSummaryDto>>> Handle(GetTaxOfficeReturnByDateRangeQuery query,
      CancellationToken cancellationToken)
    {
        var errorCode = "TaxOffice.GetByDateRange";
        // Default failure result; both paths below replace it before returning.
        var asResult = new Result<IEnumerable<TaxOfficeTaxReturnSummaryDto>>(
       null, false, new Error(errorCode, "Unable to retrieve tax office returns"));
        try
        {
            var results = await _taxReturnService.GetTaxOfficeReturnByDateRangeAsync(
       query.StartDate, query.EndDate);

            asResult = new Result<IEnumerable<TaxOfficeTaxReturnSummaryDto>>(
              results, true, new Error("", ""));
            asResult.SetMessage("Tax office returns retrieved successfully");
            return asResult;
        }
        catch (Exception e)
        {
            asResult = new Result<IEnumerable<TaxOfficeTaxReturnSummaryDto>>(
            null, false, new Error(errorCode, e.Message));
            asResult.SetMessage(e.Message);
        }
        return asResult;
    }
}
