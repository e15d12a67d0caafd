/*
 * Fetches summary data for the query's date range from the tax return service and returns it in a
 * Result. Any exception from that call becomes a failed result whose error description and message
 * are the exception's text.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxReturns;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MIS.Application.Taxreturns.GetSummaryData;
internal class GetSummaryDataQueryHandler : IQueryHandler<GetSummaryDataQuery, SummaryData>
    {
        private readonly ITaxReturnService _taxReturnService;
        private readonly IUserContext _userContext;

        public GetSummaryDataQueryHandler(ITaxReturnService taxReturnService, IUserContext userContext)
        {
            _taxReturnService = taxReturnService;
            _userContext = userContext;
        }
    public async Task<Result<SummaryData>> Handle(GetSummaryDataQuery query, CancellationToken cancellationToken)
    {
        const string errorCode = "SummaryData.GetSummary";
        // This failure result is only a fallback, since both the success and the exception paths
        // replace it.
        var result = new Result<SummaryData>(null, false, new Error(errorCode, "Unable to retrieve summary data"));
        try
        {
            var summary = await _taxReturnService.GetSummaryDataAsync(query.StartDate, query.EndDate);

            result = new Result<SummaryData>(summary, true, new Error("", ""));
            result.SetMessage("Summary data retrieved successfully");
        }
        catch (Exception exception)
        {
            // The fixed error code stays, and only the description changes to the exception text.
            result = new Result<SummaryData>(null, false, new Error(errorCode, exception.Message));
            result.SetMessage(exception.Message);
        }
        return result;
    }
}
