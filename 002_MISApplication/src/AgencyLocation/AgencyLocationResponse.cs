/*
 * Response for an agency location that copies the underlying Value strings of the agency and
 * location codes; the constructor never sets Id, so it stays 0 unless assigned later.
 */
using MIS.Domain.Agency;

namespace MIS.Application.AgencyLocation;

public class AgencyLocationResponse
{
    public long Id { get; set; }
    public string AgencyCode { get; set; }
    public string LocationCode { get; set; }

    public AgencyLocationResponse(Domain.Agency.AgencyLocation agencyLocation)
    {
        AgencyCode = agencyLocation.AgencyCode.Value;
        LocationCode = agencyLocation.LocationCode.Value;
    }
}
