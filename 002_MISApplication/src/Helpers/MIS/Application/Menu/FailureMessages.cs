/*
 * Builds the Error values used as failure results, each pairing a code made from the given
 * property name and a fixed suffix with a readable message. Every factory here is a pure function
 * and keeps no state.
 */
using MIS.Domain.Abstractions;

namespace MIS.Application.Helpers.MIS.Application.Menu;
public static class FailureMessages
{
    public static Error NotFound(string prop)
    {
        // For example, NotFound("Region") yields the code "Region.NotFound" and the message "The
        // Region with the specified identifier was not found".
        return new Error($"{prop}.NotFound", $"The {prop} with the specified identifier was not found");
    }

    public static Error Overlap(string prop)
    {
        return new Error($"{prop}.Overlap", $"The current {prop} is overlapping with an existing one");
    }

    public static Error NotReserved(string prop)
    {
        return new Error($"{prop}.NotReserved", $"The {prop} is not pending");
    }

    public static Error NotConfirmed(string prop)
    {
        return new Error($"{prop}.NotConfirmed", $"The {prop} is not confirmed");
    }

    public static Error AlreadyStarted(string prop)
    {
        return new Error($"{prop}.AlreadyStarted", $"The {prop} has already started");
    }

    public static Error BadRequest(string prop)
    {
        return new Error($"{prop}.BadRequest", "Bad request");
    }

    public static Error ServerError(string prop)
    {
        return new Error($"{prop}.ServerError", "A server error has occurred");
    }

    public static Error ExceptionErrorMessage(string prop, string exception)
    {
        // A null exception text becomes an empty message. The code keeps the literal space, as in
        // "Region.Exception Message".
        return new Error($"{prop}.Exception Message", exception ?? "");
    }
}
