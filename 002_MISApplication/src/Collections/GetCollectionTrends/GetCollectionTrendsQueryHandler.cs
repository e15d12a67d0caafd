/*
 * Fetches collection trends for a date range, scoped to the current user's agency and location
 * codes, and wraps the service's answer in a Result with a message. A null or empty answer still
 * counts as success; only a thrown exception produces a failed Result.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Collections.Collection;

namespace MIS.Application.Collections.GetCollectionTrends
{
    internal class GetCollectionTrendsQueryHandler
        : IQueryHandler<GetCollectionTrendsQuery, IEnumerable<CollectionTrendsDto>>
    {
        private readonly ICollectionService _collectionService;
        private readonly IUserContext _userContext;


        public GetCollectionTrendsQueryHandler(
         ICollectionService collectionService
,          IUserContext userContext

            )
        {
            _collectionService = collectionService;
            _userContext = userContext;
        }

        public async Task<Result<IEnumerable<CollectionTrendsDto>>> Handle(
            GetCollectionTrendsQuery query, CancellationToken cancellationToken)
        {
            // One code tags every failure this handler can return, whether the default one or one
            // built from a caught exception.
            string errorCode = "Collections.GetTrends";
            var result = new Result<IEnumerable<CollectionTrendsDto>>(null, false,
                                    new Error(errorCode, $"Unable to retrieve collection trends"));

            try
            {
               
                var agencyCodes = _userContext.UserAgencyCodes();
                var locationCodes = _userContext.UserLocationCodes();

                var trends = await _collectionService
                    .GetCollectionTrendsAsync(query.StartDate, query.EndDate, agencyCodes, locationCodes,cancellationToken);

                // Null and empty lists both succeed; the value handed back is whatever the service
                // returned, possibly null, and only the message differs.
                if (trends == null || !trends.Any())
                {
                    result = new Result<IEnumerable<CollectionTrendsDto>>(trends, true, new Error("", ""));
                    result.SetMessage($"No collection trends data found for the specified date range.");
                    return result;
                }

                result = new Result<IEnumerable<CollectionTrendsDto>>(trends, true, new Error("", ""));
                result.SetMessage($"Collection trends retrieved successfully");
            }
            catch (Exception ex)
            {
                // Any exception, cancellation included, is turned into a failed Result rather than
                // rethrown, with its text used as both the error description and the message.
                result = new Result<IEnumerable<CollectionTrendsDto>>(null, false,
                                    new Error(errorCode, ex.Message));
                result.SetMessage(ex.Message);
            }

            return result;
        }
    }
}
