/*
 * Answers a dashboard query scoped to the caller. Agency and location codes come from the user
 * context and go, with the query's date range, to the metric service, whose dashboard data is
 * returned in a successful result. Any exception from the context or the service becomes a failed
 * result coded "Dashboard.Metrics", with the exception message as both error text and message.
 */
using MIS.Domain.Abstractions;
using MIS.Application.Dashboard.DTOs;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Abstractions.Authentication;

namespace MIS.Application.Dashboard.GetDashboardData;

public class GetDashboardDataHandler : IQueryHandler<GetDashboardDataQuery, DashboardDto>
{
    private readonly IMetricService _metricService;
    private readonly IUserContext _userContext;

    public GetDashboardDataHandler(IMetricService metricService, IUserContext userContext)
    {
        _metricService = metricService;
        _userContext = userContext;
    }

    public async Task<Result<DashboardDto>> Handle(GetDashboardDataQuery request, CancellationToken cancellationToken)
    {
        string errorCode = @$"Dashboard.Metrics";

        Result<DashboardDto> result = new Result<DashboardDto>(null, false,
        new Error(errorCode, "Dashboard data not available"));

        try
        {
            var userAgencyCodes = _userContext.UserAgencyCodes();
            var userLocationCodes = _userContext.UserLocationCodes();

            // Unlike the repository-based handlers, the service takes the dates first and the
            // agency and location codes after them.
            result = new Result<DashboardDto>(
                        await _metricService.GetDashboardDataAsync(request.StartDate, request.EndDate, userAgencyCodes, userLocationCodes),
                        true,
                        new Error(string.Empty, string.Empty));
            result.SetMessage(result.IsSuccess ? $"Dashboard data retrieved successfully" : result.Error.Name);
            return result;
        }
        catch (Exception ex)
        {
            // This failure holds no dashboard data, so callers must read the error or message to
            // learn what went wrong.
            var resultx = new Result<DashboardDto>(null,
             false,
             new Error(errorCode, ex.Message));
            resultx.SetMessage(ex.Message);
            return resultx;
        }
    }
}
