/*
 * Answers a query for revenue-type transaction rows for the query's agency within a start and end
 * date, narrowed by the current user's agency and location codes. The service's IQueryable is
 * wrapped in a Result that starts as a failure and becomes a success once the call returns. It
 * becomes a failure with the exception text if the service call or the user-context reads throw.
 * Because the rows are an IQueryable, any work deferred until enumeration happens after Handle
 * returns, outside this try block.
 */
namespace MIS.Application.Collections.GetRevenueTypeTransactionsByAgency
{
    using MIS.Application.Abstractions.Authentication;
    using MIS.Application.Abstractions.Messaging;
    using MIS.Domain.Abstractions;
    using MIS.Domain.Collections.Collection.DTOs;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    internal class GetRevenueTypeTransactionsByAgencyQueryHandler : IQueryHandler<GetRevenueTypeTransactionsByAgencyQuery, IQueryable<CollectionByRevenueTypeReportDto>>
    {
        private readonly ICollectionService _collectionService;
        private readonly IUserContext _userContext;

        public GetRevenueTypeTransactionsByAgencyQueryHandler(
            ICollectionService collectionService,
            IUserContext userContext)
        {
            _collectionService = collectionService;
            _userContext = userContext;
        }

        public async Task<Result<IQueryable<CollectionByRevenueTypeReportDto>>> Handle(
            GetRevenueTypeTransactionsByAgencyQuery query,
            CancellationToken cancellationToken)
        {
            string errorCode = $"Collections.GetRevenueTypeTransactionsByAgency";

            var result = new Result<IQueryable<CollectionByRevenueTypeReportDto>>(
                null,
                false,
                new Error(errorCode, "Unable to retrieve revenue type transactions"));

            try
            {
                var userMdaCodes = _userContext.UserAgencyCodes();
                var userLocationCodes = _userContext.UserLocationCodes();

                // The query's AgencyCode travels with the user's codes, and the cancellation token
                // is forwarded to the service.
                var data = await _collectionService.GetRevenueTypeTransactionsByAgencyAsync(
                    query.StartDate,
                    query.EndDate,
                    userMdaCodes,
                    userLocationCodes,
                    query.AgencyCode,
                    cancellationToken);

                // The data is not checked for null, so a null answer is returned as a success.
                result = new Result<IQueryable<CollectionByRevenueTypeReportDto>>(data, true, new Error("",""));
                result.SetMessage("Revenue type transactions retrieved successfully.");
            }
            catch (System.Exception ex)
            {
                result = new Result<IQueryable<CollectionByRevenueTypeReportDto>>(
                    null,
                    false,
                    new Error(errorCode, ex.Message));
                result.SetMessage(ex.Message);
            }

            return result;
        }
    }
}
