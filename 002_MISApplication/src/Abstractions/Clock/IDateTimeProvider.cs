/*
 * Puts the current UTC time behind an interface that can be replaced.
 */
using System;

namespace MIS.Application.Abstractions.Clock;

public interface IDateTimeProvider
{
    DateTime UtcNow { get; }
}
