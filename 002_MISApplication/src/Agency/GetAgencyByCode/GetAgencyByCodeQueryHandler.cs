/*
 * Reads one agency by code through the collection agency repository and maps its code and name
 * into an AgencyResponse. A missing agency or any exception becomes an "Agency.GetByCode" failure,
 * with "Agency not found" or the exception message.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Agency;
using MIS.Domain.Collections.Collection;

namespace MIS.Application.Agency.GetAgencyByCode;

public class GetAgencyByCodeQueryHandler(ICollectionAgencyRepository agencyRepository) : IQueryHandler<GetAgencyById.GetAgencyByCodeQuery, AgencyResponse>
{
    public async Task<Result<AgencyResponse>> Handle(GetAgencyById.GetAgencyByCodeQuery request, CancellationToken cancellationToken)
    {
        try
        {
            var agencyCode = new AgencyCode(request.Code);
            // The cancellation token is not passed on to this lookup.
            var agency = await agencyRepository.GetByCodeAsync(agencyCode);

            if (agency is null)
            {
                return Result.Failure<AgencyResponse>(new Error("Agency.GetByCode", "Agency not found"));
            }

            // Only Code and Name are set here; any other response properties keep their defaults.
            return Result.Success(new AgencyResponse
            {
                Code = agency.AgencyCode,
                Name = agency.AgencyName,
            });
        }
        catch (Exception ex)
        {
            return Result.Failure<AgencyResponse>(new Error("Agency.GetByCode", ex.Message));
        }
    }
}
