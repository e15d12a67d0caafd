/*
 * Returns a revenue performance summary for the query's date range, limited to the current user's
 * agency and location codes. The handler reads those codes from the user context and hands them,
 * with the dates, to the revenue performance service. It wraps the service result in a success
 * Result with a message. Any exception from the context or the service is turned into a failed
 * Result holding the exception message.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.MDAAnalytics.DTOs;
using MIS.Domain.Abstractions;

namespace MIS.Application.MDAAnalytics.RevenueSummary;


internal class GetRevenueSummaryQueryHandler : IQueryHandler<GetRevenueSummaryQuery, RevenuePerformanceSummaryDto>
{
    private readonly IRevenuePerformanceService _revenuePerformanceService;
    private readonly IUserContext _userContext;

    public GetRevenueSummaryQueryHandler(
        IRevenuePerformanceService revenuePerformanceService,
        IUserContext userContext)
    {
        _revenuePerformanceService = revenuePerformanceService;
        _userContext = userContext;
    }

    public async Task<Result<RevenuePerformanceSummaryDto>> Handle(
        GetRevenueSummaryQuery query,
        CancellationToken cancellationToken)
    {
        Result<RevenuePerformanceSummaryDto> result = new(null!, false, new Error(
           "Revenue.GetSummary",
           "Unable to retrieve revenue summary"));

        try
        {
            // The agency and location filters come from the user context, not the query, so two
            // users sending the same dates can get different summaries.
            var agencies = _userContext.UserAgencyCodes();
            var locations = _userContext.UserLocationCodes();

            result = new Result<RevenuePerformanceSummaryDto>(
                await _revenuePerformanceService.GetSummaryAsync(
                    query.StartDate,
                    query.EndDate,
                    agencies,
                    locations),
                true,
                new Error("", ""));
            result.SetMessage("Revenue summary retrieved successfully");

        }
        catch (Exception ex)
        {
            // Exceptions are not propagated: the error code stays "Revenue.GetSummary", while the
            // description and message both carry the exception text.
            result = new Result<RevenuePerformanceSummaryDto>(null!, false, new Error(
            "Revenue.GetSummary",
            ex.Message));

            result.SetMessage(ex.Message);
        }

        return result;
    }
}
