/*
 * Answers an assessment efficiency chart query by asking the revenue performance service for chart
 * data over the query's date range. The data is scoped to the current user's agency and location
 * codes. The result is wrapped in a Result. Any exception, from the user context or from the
 * service, is caught and turned into a failed Result whose error and message are the exception
 * text.
 */
namespace MIS.Application.MDAAnalytics.AssessmentEfficiency;

using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.MDAAnalytics.DTOs;
using MIS.Domain.Abstractions;

internal class GetAssessmentEfficiencyChartQueryHandler
    : IQueryHandler<GetAssessmentEfficiencyChartQuery, ChartDataDto>
{
    private readonly IRevenuePerformanceService _revenuePerformanceService;
    private readonly IUserContext _userContext;

    public GetAssessmentEfficiencyChartQueryHandler(
        IRevenuePerformanceService revenuePerformanceService,
        IUserContext userContext)
    {
        _revenuePerformanceService = revenuePerformanceService;
        _userContext = userContext;
    }

    public async Task<Result<ChartDataDto>> Handle(GetAssessmentEfficiencyChartQuery query, CancellationToken cancellationToken)
    {
        Result<ChartDataDto> response = new(null, false, new Error("Revenue.GetAssessmentEfficiencyChart", "Unable to retrieve assessment efficiency chart"));

        try
        {
            // These codes come from the user's identity and are never taken from the query, so a
            // caller cannot widen its own scope through the request.
            string[] userAgencyCode = _userContext.UserAgencyCodes();
            string[] userLocationCodes = _userContext.UserLocationCodes();

            response = new Result<ChartDataDto>(
                value: await _revenuePerformanceService.GetAssessmentEfficiencyChartAsync(
                    startDate: query.StartDate, endDate: query.EndDate, agencyCodes: userAgencyCode,
                    agencyLocations: userLocationCodes
                    ),
                isSuccess: true,
                error: new Error(string.Empty, string.Empty));

            response.SetMessage("Assessment efficiency chart retrieved successfully");
        }
        catch (Exception ex)
        {
            // The exception text is used both as the error description and as the response
            // message.
            response = new Result<ChartDataDto>(
                value: null,
                isSuccess: false,
                error: new Error("Revenue.GetAssessmentEfficiencyChart", ex.Message));

            response.SetMessage(ex.Message);
        }

        return response;
    }
}
