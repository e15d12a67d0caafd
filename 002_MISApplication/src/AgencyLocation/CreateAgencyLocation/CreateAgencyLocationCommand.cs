using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.AgencyLocation.CreateAgencyLocation;

/// <summary>
/// Command to associate an agency with a location.
/// </summary>
/// <param name="AgencyCode">The agency identifier to associate with the location.</param>
/// <param name="LocationCode">The location identifier to associate with the agency.</param>
public sealed record CreateAgencyLocationCommand(string AgencyCode, string LocationCode)
    : ICommand<AgencyLocationResponse>;
