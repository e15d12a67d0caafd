/*
 * Holds the query and handler for analytics on other MDAs. The handler reads the caller's agency
 * and location codes from the user context and passes them, after the query's dates and before the
 * cancellation token, to the metric service. The returned data is wrapped in a successful result
 * with a fixed success message. An exception becomes a failed result coded
 * "OtherMDAsAnalytics.Metrics" whose error text and message are the exception message.
 */
using MIS.Domain.Abstractions;
using MIS.Application.Dashboard.DTOs;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Abstractions.Authentication;

namespace MIS.Application.Dashboard.GetOtherMDAsAnalyticsAsync;

public class GetOtherMDAsAnalyticsHandler : IQueryHandler<GetOtherMDAsAnalyticsQuery, OtherMDAsAnalyticsTabDto>
{
    private readonly IMetricService _metricService;
    private readonly IUserContext _userContext;

    public GetOtherMDAsAnalyticsHandler(IMetricService metricService, IUserContext userContext)
    {
        _metricService = metricService;
        _userContext = userContext;
    }

    public async Task<Result<OtherMDAsAnalyticsTabDto>> Handle(GetOtherMDAsAnalyticsQuery request, CancellationToken cancellationToken)
    {
        string errorCode = @$"OtherMDAsAnalytics.Metrics";

        Result<OtherMDAsAnalyticsTabDto> result = new Result<OtherMDAsAnalyticsTabDto>(null, false,
        new Error(errorCode, "Other MDAs analytics data not available"));

        try
        {
            var userAgencyCodes = _userContext.UserAgencyCodes();
            var userLocationCodes = _userContext.UserLocationCodes();

            // The codes go to the service exactly as the user context returns them, so the service
            // alone decides how they narrow the data.
            result = new Result<OtherMDAsAnalyticsTabDto>(
                        await _metricService.GetOtherMDAsAnalyticsAsync(request.StartDate, request.EndDate, userAgencyCodes, userLocationCodes, cancellationToken),
                        true,
                        new Error(string.Empty, string.Empty));
            result.SetMessage(result.IsSuccess ? $"Other MDAs analytics data retrieved successfully" : result.Error.Name);
            return result;
        }
        catch (Exception ex)
        {
            // This failure uses the same error code as the default result but takes its
            // description and message from the exception, not the fixed "not available" text.
            var resultx = new Result<OtherMDAsAnalyticsTabDto>(null,
             false,
             new Error(errorCode, ex.Message));
            resultx.SetMessage(ex.Message);
            return resultx;
        }
    }
}

/// <summary>
/// The start and end dates are read-only and set by the constructor.
/// </summary>
public class GetOtherMDAsAnalyticsQuery : IQuery<OtherMDAsAnalyticsTabDto>
{
    public DateTime StartDate { get; }
    public DateTime EndDate { get; }

    public GetOtherMDAsAnalyticsQuery(DateTime startDate, DateTime endDate)
    {
        StartDate = startDate;
        EndDate = endDate;
    }
}
