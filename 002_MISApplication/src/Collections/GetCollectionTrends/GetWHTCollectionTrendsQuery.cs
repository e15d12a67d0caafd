/*
 * Handles the WTH variant of the collection-trends query: it reads the current user's agency and
 * location codes, passes them with the query's start and end dates to the service's WTH trends
 * method, and wraps the answer in a Result. A null or empty answer is still a success with its own
 * message; only a thrown exception yields a failure.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Collections.Collection;

namespace MIS.Application.Collections.GetCollectionTrends
{
    internal class GetWHTCollectionTrendsQuery
        : IQueryHandler<GetWTHCollectionTrendsQuery, IEnumerable<CollectionTrendsDto>>
    {
        private readonly ICollectionService _collectionService;
        private readonly IUserContext _userContext;


        public GetWHTCollectionTrendsQuery(
         ICollectionService collectionService
,          IUserContext userContext

            )
        {
            _collectionService = collectionService;
            _userContext = userContext;
        }

        public async Task<Result<IEnumerable<CollectionTrendsDto>>> Handle(
            GetWTHCollectionTrendsQuery query, CancellationToken cancellationToken)
        {
            // This code differs from the plain trends handler's, so failures from the two queries
            // can be told apart.
            string errorCode = "Collections.GetWTHTrends";
            var result = new Result<IEnumerable<CollectionTrendsDto>>(null, false,
                                    new Error(errorCode, $"Unable to retrieve WTH  collection trends"));

            try
            {
               
                var agencyCodes = _userContext.UserAgencyCodes();
                var locationCodes = _userContext.UserLocationCodes();

                var trends = await _collectionService
                    .GetWTHCollectionTrendsAsync(query.StartDate, query.EndDate, agencyCodes, locationCodes,cancellationToken);

                // The service's value is passed through unchanged even when null, so callers must
                // check the value as well as the success flag.
                if (trends == null || !trends.Any())
                {
                    result = new Result<IEnumerable<CollectionTrendsDto>>(trends, true, new Error("", ""));
                    result.SetMessage($"No WTH collection trends data found for the specified date range.");
                    return result;
                }

                result = new Result<IEnumerable<CollectionTrendsDto>>(trends, true, new Error("", ""));
                result.SetMessage($"WTH Collection trends retrieved successfully");
            }
            catch (Exception ex)
            {
                // Exceptions, cancellation included, are caught and reported through the failed
                // Result instead of propagating.
                result = new Result<IEnumerable<CollectionTrendsDto>>(null, false,
                                    new Error(errorCode, ex.Message));
                result.SetMessage(ex.Message);
            }

            return result;
        }
    }
}
