using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.AgencyLocation.GetAgencyLocationById;

/// <summary>
/// Query to retrieve a single agency-location assignment by composite key (AgencyCode, LocationCode).
/// </summary>
/// <param name="AgencyCode">The agency identifier.</param>
/// <param name="LocationCode">The location identifier.</param>
public sealed record GetAgencyLocationByIdQuery(string AgencyCode, string LocationCode)
    : IQuery<AgencyLocationResponse>;
