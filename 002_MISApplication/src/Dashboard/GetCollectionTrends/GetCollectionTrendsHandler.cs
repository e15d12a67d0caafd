/*
 * Answers a collection-trends query by reading the caller's agency and location codes from the
 * user context and passing them, with the query's start and end dates, to the metrics repository.
 * The repository data is wrapped in a result built as successful with an empty error. An exception
 * from the context or the repository becomes a failed result coded "<Metric>.CollectionTrends"
 * that carries the exception message.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Dashboard;

namespace MIS.Application.Dashboard.GetCollectionTrends;

internal class GetCollectionTrendsHandler
(
    IMetricsRepository metricsRepository,
    IUserContext userContext
) : IQueryHandler<GetCollectionTrendsQuery, CollectionTrendsResponse>
{
    private readonly IMetricsRepository _metricsRepository = metricsRepository;
    private readonly IUserContext _userContext = userContext;

    public async Task<Result<CollectionTrendsResponse>> Handle(GetCollectionTrendsQuery request, CancellationToken cancellationToken)
    {
        string errorCode = @$"<Metric>.CollectionTrends";

        try
        {
            var UserAgencyCodes = _userContext.UserAgencyCodes();
            var UserLocationCodes = _userContext.UserLocationCodes();

            var result = new Result<CollectionTrendsResponse>(
            await _metricsRepository.GetCollectionTrendsAsync(UserAgencyCodes, UserLocationCodes,request.StartDate, request.EndDate),
            true,
            new Error("", ""));

            result.SetMessage(result.IsSuccess ? $"Collection Trend data were retrieved successfully" : result.Error.Name);
            
            return result;

        }
        catch (Exception ex)
        {
            // The failure carries no data, and the exception text appears both as the error
            // description and as the message.
            var result = new Result<CollectionTrendsResponse>(null, false, new Error(errorCode, ex.Message));

            result.SetMessage(ex.Message);

            return result;
        }
    }
}
