/*
 * Immutable request carrying a code, name and active flag, whose handler answers with a
 * LocationResponse.
 */
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.Location.CreateLocation;

public sealed record CreateLocationCommand(
    string Code,
    string Name,
    bool IsActive) : ICommand<LocationResponse>;
