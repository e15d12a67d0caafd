/*
 * Immutable request with the same three fields as the create command, whose handler also answers
 * with a LocationResponse.
 */
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.Location.UpdateLocation;

public sealed record UpdateLocationCommand(
    string Code,
    string Name,
    bool IsActive) : ICommand<LocationResponse>;
