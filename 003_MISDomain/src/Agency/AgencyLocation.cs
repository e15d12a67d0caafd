using MIS.Domain.Abstractions;

namespace MIS.Domain.Agency;

/// <summary>
/// Assigns a location to an agency; the pair of codes identifies it (table AgencyLocation).
/// </summary>
public class AgencyLocation : Entity<AgencyLocationId>
{
    public AgencyCode AgencyCode { get; private set; }

    public LocationCode LocationCode { get; private set; }

    public AgencyLocation(AgencyCode agencyCode, LocationCode locationCode)
    {
        AgencyCode = agencyCode;
        LocationCode = locationCode;
    }

    // Parameterless constructor for EF Core
    private AgencyLocation() { }
}
