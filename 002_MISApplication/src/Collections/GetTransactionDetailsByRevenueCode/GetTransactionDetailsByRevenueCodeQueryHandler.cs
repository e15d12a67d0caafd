/*
 * Answers the revenue-code transaction-details query. It reads the caller's agency and location
 * codes from the user context and hands them to the collection service, along with the query's
 * dates, revenue code and agency code. Unlike the agency handler, it sets one success message
 * whether or not rows come back. It has a single return point after the try/catch.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Collections.Collection.DTOs;

namespace MIS.Application.Collections.GetTransactionDetailsByRevenueCode;

internal class GetTransactionDetailsByRevenueCodeQueryHandler : IQueryHandler<GetTransactionDetailsByRevenueCodeQuery, IQueryable<CollectionReportDto>>
{
    private readonly ICollectionService _collectionService;
    private readonly IUserContext _userContext;

    public GetTransactionDetailsByRevenueCodeQueryHandler(
        ICollectionService collectionService, IUserContext userContext)
    {
        _collectionService = collectionService;
        _userContext = userContext;
    }

    public async Task<Result<IQueryable<CollectionReportDto>>> Handle(GetTransactionDetailsByRevenueCodeQuery query, CancellationToken cancellationToken)
    {
        var errorCode = "Collections.GetTransactionDetailsByRevenueCode";
        Result<IQueryable<CollectionReportDto>> result = new(null, false, new Error(errorCode, "Unable to retrieve transaction details"));

        try
        {
            var agencyCodes = _userContext.UserAgencyCodes();
            var locationCodes = _userContext.UserLocationCodes();

            // Arguments keep the service's order: dates first, then the user's scopes, then the
            // revenue code before the agency code.
            var data = await _collectionService.GetTransactionDetailsByRevenueCodeAsync(query.StartDate, query.EndDate, agencyCodes, locationCodes, query.RevenueCode, query.AgencyCode, cancellationToken);

            // Null or empty data is reported as success too.
            result = new(data, true, new Error("", ""));
            result.SetMessage("Transaction details retrieved successfully.");
        }
        catch (Exception e)
        {
            // On any exception the data is dropped and the exception message is reported under
            // this handler's error code.
            result = new(null, false, new Error(errorCode, e.Message));
            result.SetMessage(e.Message);
        }

        return result;
    }
}
