/*
 * Reads every agency location from the repository and maps each one into a response. A null or
 * empty repository result is returned as a success holding an empty sequence, along with a
 * not-found error and message. The value is therefore non-null unless an exception occurs. In that
 * case the result is a failure with a null value and the exception text.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Agency;
namespace MIS.Application.AgencyLocation.GetAllAgencyLocations;

public class GetAllAgencyLocationsQueryHandler : IQueryHandler<GetAllAgencyLocationsQuery, IEnumerable<AgencyLocationResponse>>
{
    private readonly IAgencyLocationRepository _agencyLocationRepository;


    public GetAllAgencyLocationsQueryHandler(
        IAgencyLocationRepository agencyLocationRepository
    )
    {
        _agencyLocationRepository = agencyLocationRepository;
    }

    public async Task<Result<IEnumerable<AgencyLocationResponse>>> Handle(
        GetAllAgencyLocationsQuery request,
        CancellationToken cancellationToken)
    {
        string errorCode = "AgencyLocation.GetAll";

        try
        {
            var agencyLocations = await _agencyLocationRepository.GetAllAsync();
            // The null test comes first, so Any() is never called on a null sequence.
            if (agencyLocations is null || !agencyLocations.Any())
            {
                var msg = new Result<IEnumerable<AgencyLocationResponse>>(Enumerable.Empty<AgencyLocationResponse>(), true, new Domain.Abstractions.Error(errorCode, "No agency locations found"));
                msg.SetMessage("No agency locations found");
                return msg;
            }

            // ToList() runs the mapping now, inside the try, so a mapping exception is caught here
            // instead of surfacing later when the caller enumerates the result.
            var success = new Result<IEnumerable<AgencyLocationResponse>>(
                    agencyLocations.Select(al => new AgencyLocationResponse(al)).ToList(),
                    true,
                    new Domain.Abstractions.Error(string.Empty, string.Empty));
            success.SetMessage("Agency locations retrieved successfully");
            return success;

        }
        catch (Exception ex)
        {
            var failure = new Result<IEnumerable<AgencyLocationResponse>>(null, false, new Domain.Abstractions.Error(errorCode, ex.Message));
            failure.SetMessage(ex.Message);
            return failure;
        }
        
    }


}
