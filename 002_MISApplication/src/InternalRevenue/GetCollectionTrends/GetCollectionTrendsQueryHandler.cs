/*
 * Fetches collection trend data for a date range, limited to the caller's agency and location
 * codes, and returns the outcome as a Result rather than letting service errors escape. The codes
 * come from the user context and go with the query dates to the revenue service. The awaited
 * sequence becomes a successful Result.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.InternalRevenue.DTOs;
using MIS.Domain.Abstractions;

namespace MIS.Application.InternalRevenue.GetCollectionTrends;

internal class GetCollectionTrendsQueryHandler : IQueryHandler<GetCollectionTrendsQuery, IEnumerable<TrendDataDto>>
{
    private readonly IInternalRevenueService _internalRevenueService;
    private readonly IUserContext _userContext;

    public GetCollectionTrendsQueryHandler(IInternalRevenueService internalRevenueService, IUserContext userContext)
    {
        _internalRevenueService = internalRevenueService;
        _userContext = userContext;
    }

    public async Task<Result<IEnumerable<TrendDataDto>>> Handle(GetCollectionTrendsQuery query, CancellationToken cancellationToken)
    {
        var errorCode = "Trends.GetCollectionTrends";
        // These reads sit outside the try block, so an exception from the user context reaches the
        // caller instead of becoming a failed Result.
        var userAgencies = _userContext.UserAgencyCodes();
        var userLocations = _userContext.UserLocationCodes();
        try
        {
            return new Result<IEnumerable<TrendDataDto>>(
                await _internalRevenueService.GetCollectionTrendsAsync(query.StartDate, query.EndDate, userAgencies, userLocations),
                true,
                new Error(string.Empty, string.Empty));
        }
        catch (Exception e)
        {
            return new Result<IEnumerable<TrendDataDto>>(null, false, new Error(errorCode, e.Message));
        }
    }
}
