/*
 * Fetches a per-agency collections summary for a date range, limited to the agency and location
 * codes taken from the current user context, and wraps it in a Result with a message. Any
 * exception raised by the user context or the service is caught rather than propagated. It is
 * turned into a failed Result that carries the exception text under the
 * "Collections.GetAgencySummary" code.
 */
using Dapper;
using MediatR;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Data;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Collections.Collection.DTOs;

namespace MIS.Application.Collections.GetCollectionsSummary
{
    internal class GetCollectionsAgencySummaryQueryHandler
 : IQueryHandler<GetCollectionsAgencySummaryQuery, IQueryable<CollectionAgencyDto>>
    {
        private readonly ICollectionService _collectionService;
        private readonly IUserContext _userContext;
        public GetCollectionsAgencySummaryQueryHandler(ICollectionService collectionService, IUserContext userContext)
        {
            _collectionService = collectionService;
            _userContext = userContext;
        }

        public async Task<Result<IQueryable<CollectionAgencyDto>>> Handle(GetCollectionsAgencySummaryQuery query, CancellationToken cancellationToken)
        {
          
            var errorCode = "Collections.GetAgencySummary";
            // Starts as a failed Result with a generic description; every path below replaces it
            // before the method returns.
            var result = new Result<IQueryable<CollectionAgencyDto>>(null!, false, new Error(errorCode, "Unable to retrieve collections summary"));
            try
            {
                var agencyCodes = _userContext.UserAgencyCodes();
                var lotCodes = _userContext.UserLocationCodes();
                var summary = await _collectionService.GetCollectionsAgencySummaryAsync
                    (
                       query.StartDate,
                       query.EndDate,
                       agencyCodes, lotCodes,
                       cancellationToken
                     );
                // A null summary still produces a success Result holding a null value. Only the
                // message differs from the normal success path, so callers can tell "no data"
                // apart by that message.
                if (summary is null)
                {
                    result = new Result<IQueryable<CollectionAgencyDto>>(summary!, true, new Error("", ""));
                    result.SetMessage("No agency summary data found for the specified date range.");
                    return result;
                }
                    
                result = new Result<IQueryable<CollectionAgencyDto>>(summary, true, new Error("", ""));
                result.SetMessage("Collections agency summary retrieved successfully");
            }
            catch (Exception ex)
            {
                // The exception text serves as both the error description and the result message.
                result = new Result<IQueryable<CollectionAgencyDto>>(null!, false, new Error(errorCode, ex.Message));
                result.SetMessage(ex.Message);
            }
            return result;


        }
    }
}
