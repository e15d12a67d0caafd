/*
 * Immutable request that names a location only by its code; its handler answers with a bool.
 */
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.Location.DeleteLocation;

public sealed record DeleteLocationCommand(
    string Code) : ICommand<bool>;
