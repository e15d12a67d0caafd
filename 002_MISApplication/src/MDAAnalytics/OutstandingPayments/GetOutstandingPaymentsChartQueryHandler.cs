/*
 * Returns chart data on outstanding payments for the query's date range, scoped to the current
 * user's agency and location codes, wrapped in a Result. The handler reads both code sets from the
 * user context, then passes them with the start and end dates to the revenue performance service.
 * A successful call gives a success Result with a fixed message. Any exception becomes a failed
 * Result that carries the exception text.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.MDAAnalytics.DTOs;
using MIS.Domain.Abstractions;

namespace MIS.Application.MDAAnalytics.OutstandingPayments;


internal class GetOutstandingPaymentsChartQueryHandler : IQueryHandler<GetOutstandingPaymentsChartQuery, ChartDataDto>
{
    private readonly IRevenuePerformanceService _revenuePerformanceService;
    private readonly IUserContext _userContext;

    public GetOutstandingPaymentsChartQueryHandler(
        IRevenuePerformanceService revenuePerformanceService,
        IUserContext userContext)
    {
        _revenuePerformanceService = revenuePerformanceService;
        _userContext = userContext;
    }

    public async Task<Result<ChartDataDto>> Handle(
        GetOutstandingPaymentsChartQuery query,
        CancellationToken cancellationToken)
    {
        Result<ChartDataDto> result = new(null!, false, new Error(
          "Revenue.GetOutstandingPaymentsChart",
          "Unable to retrieve outstanding payments chart"));

        try
        {
            // Both code sets come from the signed-in user's context rather than from the query, so
            // a caller cannot widen the agencies or locations the service is asked about.
            var agencies = _userContext.UserAgencyCodes();
            var locations = _userContext.UserLocationCodes();

            result = new Result<ChartDataDto>(
                await _revenuePerformanceService.GetOutstandingPaymentsChartAsync(
                    query.StartDate,
                    query.EndDate,
                    agencies,
                    locations),
                true,
                new Error("", ""));
            result.SetMessage("Outstanding payments chart retrieved successfully");
        }
        catch (Exception ex)
        {
            // Any exception is caught here rather than rethrown, and its raw message becomes both
            // the error description and the Result message.
            result = new Result<ChartDataDto>(null!, false, new Error(
            "Revenue.GetOutstandingPaymentsChart",
            ex.Message));
            result.SetMessage(ex.Message);
        }

        return result;
    }
}
