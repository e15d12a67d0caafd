/*
 * Answers the assessment trend query. It collects the user's agency and location codes, asks the
 * internal revenue service for trend points within the query's start and end dates, and returns
 * them in a Result. Any exception the service throws becomes a failed Result with a fixed error
 * code.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.InternalRevenue.DTOs;
using MIS.Domain.Abstractions;

namespace MIS.Application.InternalRevenue.GetAssessmentTrends;
internal class GetAssessmentTrendsQueryHandler : IQueryHandler<GetAssessmentTrendsQuery, IEnumerable<TrendDataDto>>
{
    private readonly IInternalRevenueService _internalRevenueService;
    private readonly IUserContext _userContext;

    public GetAssessmentTrendsQueryHandler(
        IInternalRevenueService internalRevenueService,
        IUserContext userContext
        )
    {
        _internalRevenueService = internalRevenueService;
        _userContext = userContext;
    }
    public async Task<Result<IEnumerable<TrendDataDto>>> Handle(GetAssessmentTrendsQuery query, CancellationToken cancellationToken)
    {
        string errorCode = "Trends.GetAssessmentTrends";

        // These calls sit outside the try block, so their exceptions are not turned into failed
        // Results.
        string[] userAgencies = _userContext.UserAgencyCodes();
        string[] userLocations = _userContext.UserLocationCodes();

        try
        {
            var response = await _internalRevenueService.GetAssessmentTrendsAsync(query.StartDate, query.EndDate, userAgencies, userLocations);

            return new Result<IEnumerable<TrendDataDto>>(response, true, new Error("", ""));
        }
        catch(Exception ex)
        {
            // On failure the value is null, and the exception message becomes the error text.
            return new Result<IEnumerable<TrendDataDto>>(null, false, new Error(errorCode, ex.Message));
        }

    }
}
