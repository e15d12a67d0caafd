/*
 * Returns collection report rows for one revenue office over a date range, limited to the caller's
 * agency and location codes, as a Result. The office id, dates and codes go to the revenue
 * service, and the awaited sequence becomes a successful Result with an empty Error.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Collections.Collection.DTOs;

namespace MIS.Application.InternalRevenue.GetIndividualCollections;

internal class GetIndividualCollectionsQueryHandler : IQueryHandler<GetIndividualCollectionsQuery, IEnumerable<CollectionReportDto>>
{
    private readonly IInternalRevenueService _internalRevenueService;
    private readonly IUserContext _userContext;

    public GetIndividualCollectionsQueryHandler(IInternalRevenueService internalRevenueService, IUserContext userContext)
    {
        _internalRevenueService = internalRevenueService;
        _userContext = userContext;
    }

    public async Task<Result<IEnumerable<CollectionReportDto>>> Handle(GetIndividualCollectionsQuery query, CancellationToken cancellationToken)
    {
        var errorCode = "Collections.GetIndividualCollections";

        try
        {
            // Unlike the other two handlers here, these lookups run inside the try block, so a
            // user context failure also becomes a failed Result.
            var userAgencies = _userContext.UserAgencyCodes();
            var userLocations = _userContext.UserLocationCodes();

            return new Result<IEnumerable<CollectionReportDto>>(
                await _internalRevenueService.GetIndividualCollectionsAsync(
                    query.RevenueOfficeId,
                    query.StartDate,
                    query.EndDate,
                    userAgencies,
                    userLocations),
                true,
                new Error(string.Empty, string.Empty));
        }
        catch (Exception e)
        {
            // The failure carries no value, this handler's error code and the exception message.
            return new Result<IEnumerable<CollectionReportDto>>(null, false, new Error(errorCode, e.Message));
        }
    }
}
