/*
 * Answers a query for MDA assessments and collections by asking the revenue performance service
 * for two labelled series over the query's date range. The series are limited to the agency and
 * location codes of the current user. The query carries only the dates. Any exception is caught
 * and returned as a failed Result with the exception message, so the caller always gets a Result
 * back.
 */
namespace MIS.Application.MDAAnalytics.GetMDAAssessmentsCollectionsQuery;

using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.MDAAnalytics.DTOs;
using MIS.Domain.Abstractions;

internal class GetMDAAssessmentsCollectionsQueryHandler
    : IQueryHandler<GetMDAAssessmentsCollectionsQuery, MonthlyMDAAssessmentsCollectionCompare>
{
    private readonly IRevenuePerformanceService _revenuePerformanceService;
    private readonly IUserContext _userContext;

    public GetMDAAssessmentsCollectionsQueryHandler(
        IRevenuePerformanceService revenuePerformanceService,
        IUserContext userContext)
    {
        _revenuePerformanceService = revenuePerformanceService;
        _userContext = userContext;
    }

    public async Task<Result<MonthlyMDAAssessmentsCollectionCompare>> Handle(GetMDAAssessmentsCollectionsQuery query, CancellationToken cancellationToken)
    {
        // Both the try and the catch below assign response before it is returned.
        Result<MonthlyMDAAssessmentsCollectionCompare> response = new(null, false, new Error("Revenue.GetMDAAssessmentsCollections", "Unable to retrieve MDA assessments and collections data"));

        try
        {
            // The scope comes from the user context, so the same dates give different series for
            // users with different agencies or locations.
            string[] userAgencyCode = _userContext.UserAgencyCodes();
            string[] userLocationCodes = _userContext.UserLocationCodes();

            response = new Result<MonthlyMDAAssessmentsCollectionCompare>(
                value: await _revenuePerformanceService.GetMDAAssessmentsCollectionsAsync(
                    startDate: query.StartDate, endDate: query.EndDate, agencyCodes: userAgencyCode,
                    agencyLocations: userLocationCodes
                    ),
                isSuccess: true,
                error: new Error(string.Empty, string.Empty));

            response.SetMessage("MDA assessments and collections data retrieved successfully");
        }
        catch (Exception ex)
        {
            // Any failure, whether from the user context, the service or SetMessage, ends here and
            // discards any partial success.
            response = new Result<MonthlyMDAAssessmentsCollectionCompare>(
                value: null,
                isSuccess: false,
                error: new Error("Revenue.GetMDAAssessmentsCollections", ex.Message));

            response.SetMessage(ex.Message);
        }

        return response;
    }
}
