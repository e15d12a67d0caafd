/*
 * Retrieves tax office return summaries for monthly payee filings between the query's start and
 * end dates and wraps them in a Result. The dates go to the tax return service as given. Success
 * yields the data with a message, and any exception from the call becomes a failed result carrying
 * the exception's text.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxReturns;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MIS.Application.Taxreturns.GetMonthlyPayeeReturns;
internal class GetMonthlyPayeeReturnsQueryHandler : IQueryHandler<GetMonthlyPayeeReturnsQuery, IEnumerable<TaxOfficeTaxReturnSummaryDto>>
{
    private readonly ITaxReturnService _taxReturnService;
    private readonly IUserContext _userContext;

    public GetMonthlyPayeeReturnsQueryHandler(ITaxReturnService taxReturnService, IUserContext userContext)
    {
        _taxReturnService = taxReturnService;
        _userContext = userContext;
    }
    public async Task<Result<IEnumerable<TaxOfficeTaxReturnSummaryDto>>> Handle(GetMonthlyPayeeReturnsQuery query, CancellationToken cancellationToken)
    {
        const string errorCode = "MonthlyPayeeReturns.GetMonthlyPayeeReturns";
        // Starts as a generic failure so a result exists before the service call, and both paths
        // below replace it.
        var result = new Result<IEnumerable<TaxOfficeTaxReturnSummaryDto>>(null, false, new Error(errorCode, "Unable to retrieve monthly payee returns"));
        try
        {
            var monthlyPayeeReturns = await _taxReturnService.GetTaxOfficeReturnsByMonthlyPayeeAndDateRangeAsync(query.StartDate, query.EndDate);

            result = new Result<IEnumerable<TaxOfficeTaxReturnSummaryDto>>(monthlyPayeeReturns, true, new Error("", ""));
            result.SetMessage("Monthly payee returns retrieved successfully");

        }
        catch (Exception exception)
        {
            // The fixed error code stays, and the exception message serves as both the error
            // description and the result message.
            result = new Result<IEnumerable<TaxOfficeTaxReturnSummaryDto>>(null, false, new Error(errorCode, exception.Message));
            result.SetMessage(exception.Message);
        }
        return result;
    }
}
