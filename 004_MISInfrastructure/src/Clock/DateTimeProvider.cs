/*
 * Supplies the current UTC time through the application's clock abstraction.
 */
using MIS.Application.Abstractions.Clock;

namespace MIS.Infrastructure.Clock;

internal sealed class DateTimeProvider : IDateTimeProvider
{
    public DateTime UtcNow => DateTime.UtcNow;
}
