/*
 * Fetches all collection agencies from the mapping service and wraps them in a Result. On success
 * the Result carries the sequence as returned. A thrown exception yields a failed result with a
 * null value, and both its Error description and its message are the exception text.
 */
namespace MIS.Application.Users.UserAgencies.GetAllCollectionAgenciesQuery;

using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.UserAgencies.DTO;
using MIS.Domain.Abstractions;

using System.Collections.Generic;

internal class GetAllCollectionAgenciesQueryHandler(IUserAgencyLocationMappingService userAgencyLocationMappingService) : IQueryHandler<GetAllCollectionAgenciesQuery, IEnumerable<CollectionAgencyDto>>
{
    private readonly IUserAgencyLocationMappingService _userAgencyLocationMappingService = userAgencyLocationMappingService;

    public async Task<Result<IEnumerable<CollectionAgencyDto>>> Handle(GetAllCollectionAgenciesQuery query, CancellationToken cancellationToken)
    {
        // This is a failure default, and the try and catch branches each replace it before the
        // return.
        Result<IEnumerable<CollectionAgencyDto>> result = new(null, false, new MIS.Domain.Abstractions.Error("UserAgencyLocationMapping.GetAllCollectionAgencies", "Unable to retrieve collection agencies"));

        try
        {
            IEnumerable<CollectionAgencyDto> agencies = await _userAgencyLocationMappingService.GetAllCollectionAgenciesAsync(cancellationToken);
            result = new(agencies, true, new MIS.Domain.Abstractions.Error("", ""));
            result.SetMessage("Collection agencies retrieved successfully");
        }
        catch (System.Exception ex)
        {
            result = new(null, false, new MIS.Domain.Abstractions.Error("UserAgencyLocationMapping.GetAllCollectionAgencies", ex.Message));
            // Unlike the command handlers, this handler also uses the raw exception text as the
            // message.
            result.SetMessage(ex.Message);
        }

        return result;
    }
}
