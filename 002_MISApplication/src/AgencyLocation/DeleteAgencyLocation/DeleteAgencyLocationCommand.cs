using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.AgencyLocation.DeleteAgencyLocation;

/// <summary>
/// Command to delete an agency-location assignment.
/// </summary>
/// <param name="AgencyCode">The agency identifier.</param>
/// <param name="LocationCode">The location identifier.</param>
public sealed record DeleteAgencyLocationCommand(string AgencyCode, string LocationCode) : ICommand<bool>;
