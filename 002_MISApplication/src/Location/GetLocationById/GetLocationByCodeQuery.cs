/*
 * Query keyed by a location code rather than a numeric id, answered with a LocationResponse.
 */
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.Location.GetLocationById;

public sealed record GetLocationByCodeQuery(
    string Code) : IQuery<LocationResponse>;
