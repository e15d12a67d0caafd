/*
 * Query with no parameters that asks for all agency locations as responses.
 */
using MIS.Application.Abstractions.Messaging;
namespace MIS.Application.AgencyLocation.GetAllAgencyLocations;

public sealed record GetAllAgencyLocationsQuery : IQuery<IEnumerable<AgencyLocationResponse>>;
