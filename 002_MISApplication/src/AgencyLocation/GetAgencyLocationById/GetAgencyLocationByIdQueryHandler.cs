/*
 * Looks up one agency location by its agency and location codes and wraps it in a response;
 * nothing is written, so no unit of work is needed. When nothing is found, the result has a null
 * value but a true success flag, together with the not-found error and message. Callers must
 * therefore check the value and not only the flag. Any exception becomes a failed result with a
 * null value and the exception text.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Agency;
namespace MIS.Application.AgencyLocation.GetAgencyLocationById;

public class GetAgencyLocationByIdQueryHandler : IQueryHandler<GetAgencyLocationByIdQuery, AgencyLocationResponse>
{
    private readonly IAgencyLocationRepository _agencyLocationRepository;

    public GetAgencyLocationByIdQueryHandler(
        IAgencyLocationRepository agencyLocationRepository
    )
    {
        _agencyLocationRepository = agencyLocationRepository;
    }

    public async Task<Result<AgencyLocationResponse>> Handle(
        GetAgencyLocationByIdQuery request,
        CancellationToken cancellationToken)
    {
        string errorCode = "AgencyLocation.GetById";

        try
        {
            var agencyLocation = await _agencyLocationRepository.GetByIdAsync(new AgencyCode(request.AgencyCode), new LocationCode(request.LocationCode));
            if (agencyLocation is null)
            {
                var msg = new Result<AgencyLocationResponse>(null, true, new Domain.Abstractions.Error(errorCode, "AgencyLocation not found"));
                msg.SetMessage("AgencyLocation not found");
                return msg;
            }

            var success = new Result<AgencyLocationResponse>(new AgencyLocationResponse(agencyLocation), true, new Domain.Abstractions.Error(string.Empty, string.Empty));
            success.SetMessage("AgencyLocation was retrieved successfully");
            return success;

        }
        catch (Exception ex)
        {
            var failure = new Result<AgencyLocationResponse>(null, false, new Domain.Abstractions.Error(errorCode, ex.Message));
            failure.SetMessage(ex.Message);
            return failure;
        }
    }
}
