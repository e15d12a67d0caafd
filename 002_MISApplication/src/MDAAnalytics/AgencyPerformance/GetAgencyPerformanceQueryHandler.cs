/*
 * Answers an agency performance query by asking the revenue performance service for per-agency
 * rows in the query's date range. The rows are limited to the agency and location codes of the
 * current user. The query supplies only the dates, and the user context supplies the scope. Any
 * exception is caught and returned as a failed Result carrying the exception message, so callers
 * never see it thrown.
 */
namespace MIS.Application.MDAAnalytics.AgencyPerformance;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.MDAAnalytics.DTOs;
using MIS.Domain.Abstractions;

internal class GetAgencyPerformanceQueryHandler
    : IQueryHandler<GetAgencyPerformanceQuery, IQueryable<AgencyPerformanceDto>>
{
    private readonly IRevenuePerformanceService _revenuePerformanceService;
    private readonly IUserContext _userContext;

    public GetAgencyPerformanceQueryHandler(
        IRevenuePerformanceService revenuePerformanceService,
        IUserContext userContext)
    {
        _revenuePerformanceService = revenuePerformanceService;
        _userContext = userContext;
    }

    public async Task<Result<IQueryable<AgencyPerformanceDto>>> Handle(GetAgencyPerformanceQuery query, CancellationToken cancellationToken)
    {
        Result<IQueryable<AgencyPerformanceDto>> response = new(null, false, new Error("Revenue.GetAgencyPerformance", "Unable to retrieve agency performance"));

        try
        {
            // The scope is read from the signed-in user, not from the query, so two users sending
            // the same dates can get different rows.
            string[] userAgencyCode = _userContext.UserAgencyCodes();
            string[] userLocationCodes = _userContext.UserLocationCodes();

            response = new Result<IQueryable<AgencyPerformanceDto>>(
                value: await _revenuePerformanceService.GetAgencyPerformanceAsync(
                    startDate: query.StartDate, endDate: query.EndDate, agencyCodes: userAgencyCode,
                    agencyLocations: userLocationCodes
                    ),
                isSuccess: true,
                error: new Error(string.Empty, string.Empty));

            response.SetMessage("Agency performance retrieved successfully");
        }
        catch (Exception ex)
        {
            // This replaces whatever response held, including a success already built if
            // SetMessage threw.
            response = new Result<IQueryable<AgencyPerformanceDto>>(
                value: null,
                isSuccess: false,
                error: new Error("Revenue.GetAgencyPerformance", ex.Message));

            response.SetMessage(ex.Message);
        }

        return response;
    }
}
