/*
 * Answers a revenue-contributions query by asking the collection service for figures limited to
 * the current user's agency and location codes and the query's FromDate to ToDate range. The
 * result starts as a failure. It is replaced by a success once the service returns, and replaced
 * again by a failure carrying the exception text if any step throws, so callers receive a Result
 * rather than an exception.
 */
namespace MIS.Application.Collections.GetRevenueContributionsByMDA
{
    using MIS.Application.Abstractions.Authentication;
    using MIS.Application.Abstractions.Messaging;
    using MIS.Domain.Abstractions;
    using MIS.Domain.Collections.Collection.DTOs;
    using System.Threading;
    using System.Threading.Tasks;

    internal class GetRevenueContributionsByMDAsQueryHandler : IQueryHandler<GetRevenueContributionsByMDAsQuery, RevenueContributionsResponse>
    {
        private readonly ICollectionService _collectionService;
        private readonly IUserContext _userContext;

        public GetRevenueContributionsByMDAsQueryHandler(
            ICollectionService collectionService,
            IUserContext userContext)
        {
            _collectionService = collectionService;
            _userContext = userContext;
        }

        public async Task<Result<RevenueContributionsResponse>> Handle(
            GetRevenueContributionsByMDAsQuery query,
            CancellationToken cancellationToken)
        {

            string errorCode = $"Collections.GetRevenueContributionsByMDAs";

            var result = new Result<RevenueContributionsResponse>(
                null,
                false,
                new Error(errorCode, "Unable to retrieve revenue contributions"));

            try
            {
                // The scope comes from the user context, not from the query, so two users sending
                // the same dates can get different figures.
                var userMdaCodes = _userContext.UserAgencyCodes();
                var userLocationCodes = _userContext.UserLocationCodes();
                
                var data = await _collectionService.GetRevenueContributionsByMDAsAsync(
                    userMdaCodes,
                    userLocationCodes,
                    query.FromDate,
                    query.ToDate);

                // A null answer still counts as success: the data stays null, the error is empty,
                // and only the message differs from the normal path.
                if (data == null)
                {
                    result = new Result<RevenueContributionsResponse>(
                        data,
                        true,
                        new Error("", ""));
                    result.SetMessage("No revenue contributions found.");
                    return result;
                }

                result = new Result<RevenueContributionsResponse>(data, true, new Error("",""));
                result.SetMessage("Revenue contributions retrieved successfully.");
            }
            catch (System.Exception ex)
            {
                // Any exception, including one thrown while reading the user context, becomes a
                // failed result whose error text and message are both the exception message.
                result = new Result<RevenueContributionsResponse>(
                    null,
                    false,
                    new Error(errorCode, ex.Message));
                result.SetMessage(ex.Message);
            }

            return result;
        }
    }
}
