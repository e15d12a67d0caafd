/*
 * Answers the combined assessment and collection trend query. It reads the current user's agency
 * and location codes and passes them, with the query's date range, to the internal revenue
 * service. It wraps the service's response in a Result: a success flag with the data, or a failure
 * carrying the error code and the exception message.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.InternalRevenue.DTOs;
using MIS.Domain.Abstractions;

namespace MIS.Application.InternalRevenue.GetAssessmentCollectionTrendsAsync;

internal class GetAssessmentCollectionTrendsQueryHandler : IQueryHandler<GetAssessmentCollectionTrendsQuery, CollectionAssessmentTrendResponse>
{
    private readonly IInternalRevenueService _internalRevenueService;
    private readonly IUserContext _userContext;

    public GetAssessmentCollectionTrendsQueryHandler(
        IInternalRevenueService internalRevenueService,
        IUserContext userContext
        ) 
    {
        _internalRevenueService = internalRevenueService;
        _userContext = userContext;
    }
    public async Task<Result<CollectionAssessmentTrendResponse>> Handle(GetAssessmentCollectionTrendsQuery query, CancellationToken cancellationToken)
    {
        string errorCode = "Trends.GetAssessmentCollectionTrends";

        // These codes are read before the try block, so an exception thrown here reaches the
        // caller instead of being turned into a failed Result.
        string[] userAgencies = _userContext.UserAgencyCodes();
        string[] userLocations = _userContext.UserLocationCodes();

        try
        {
            var response = await _internalRevenueService.GetAssessmentCollectionTrendsAsync(query.StartDate, query.EndDate, userAgencies, userLocations);

            return new Result<CollectionAssessmentTrendResponse>(response, true, new Error("", ""));
        }
        catch (Exception ex)
        {
            // Any exception from the service becomes a failed Result with no value, so callers
            // must check the flag before reading the data.
            return new Result<CollectionAssessmentTrendResponse>(null, false, new Error(errorCode, ex.Message));
        }
    }
}
