/*
 * Answers the agency transaction-details query by taking the caller's agency and location codes
 * from the user context and passing them to the collection service, along with the query's date
 * range and agency code. The service's rows are wrapped in a Result. A thrown exception gives a
 * failed Result under a fixed error code. Otherwise the Result is successful, and its message
 * tells an empty or null set apart from a populated one.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Collections.Collection.DTOs;

namespace MIS.Application.Collections.GetTransactionDetailsByAgency;

internal class GetTransactionDetailsByAgencyQueryHandler : IQueryHandler<GetTransactionDetailsByAgencyQuery, IQueryable<CollectionReportDto>>
{
    private readonly ICollectionService _collectionService;
    private readonly IUserContext _userContext;
    
    public GetTransactionDetailsByAgencyQueryHandler(
        ICollectionService collectionService, IUserContext userContext)
    {
        _collectionService = collectionService;
        _userContext = userContext;
    }
    
    public async Task<Result<IQueryable<CollectionReportDto>>> Handle(
        GetTransactionDetailsByAgencyQuery query, 
        CancellationToken cancellationToken)
    {
        var errorCode = "Collections.GetTransactionDetailsByAgency";
        // Starting failure value; each path below replaces it before returning.
        Result<IQueryable<CollectionReportDto>> result = new(null, false, new Error(errorCode, "Unable to retrieve transaction details by agency"));
        try
        {
            // The caller's own agency and location codes go to the service separately from the
            // requested agency code.
            var agencyCodes = _userContext.UserAgencyCodes();
            var locationCodes = _userContext.UserLocationCodes();
            var data = await _collectionService.GetTransactionDetailsByAgencyAsync(
                query.StartDate, query.EndDate, agencyCodes, locationCodes, query.AgencyCode, cancellationToken);
            // A null or empty set still counts as success with the rows passed through; only the
            // message differs.
            if (data == null || !data.Any())
            {
                result = new(data, true, new Error("", ""));
                result.SetMessage("No transaction details found for the specified date range and agency.");
                return result;
            }
            result = new(data, true, new Error("", ""));
            result.SetMessage("Transaction details by agency retrieved successfully");
            return result;
        }
        catch (Exception e)
        {
            // The exception text becomes both the error description and the result message.
            result = new(null, false, new Error(errorCode, e.Message));
            result.SetMessage(e.Message);
            return result;
        }
    }
}
