/*
 * Collects domain events from the entities a context tracks and queues them as outbox rows in that
 * same context. The rows are then committed by the SaveChangesAsync call that follows.
 */
using MIS.Application.Abstractions.Clock;
using MIS.Domain.Abstractions;
using MIS.Infrastructure.Outbox;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;

namespace MIS.Infrastructure.Contexts;

/// <summary>
/// Turns the domain events of the tracked entities into outbox rows saved with the same change.
/// </summary>
internal static class DbContextUtilities
{
    /// <summary>
    /// TypeNameHandling.All writes each object's type name into the JSON, so an event can be read
    /// back as its concrete type.
    /// </summary>
    internal static readonly JsonSerializerSettings JsonSerializerSettings = new()
    {
        TypeNameHandling = TypeNameHandling.All
    };

    public static void AddDomainEventsAsOutboxMessages<TId>(DbContext dbContext, IDateTimeProvider dateTimeProvider)
    {
        // Only tracked entities that implement IEntity are read. ToList runs the whole query,
        // clearing included, before anything is added to the set.
        var outboxMessages = dbContext.ChangeTracker
            .Entries<IEntity>()
            .Select(entry => entry.Entity)
            .SelectMany(entity =>
            {
                var domainEvents = entity.GetDomainEvents();
                // Events are cleared as they are collected, so a second call before the next save
                // adds no duplicates.
                entity.ClearDomainEvents();
                return domainEvents;
            })
            .Select(domainEvent => new OutboxMessage(
                Guid.NewGuid(),
                dateTimeProvider.UtcNow,
                domainEvent.GetType().Name,
                JsonConvert.SerializeObject(domainEvent, JsonSerializerSettings)))
            .ToList();

        // The rows are only added to the change tracker here; nothing reaches the database until
        // the caller's base save runs.
        dbContext.Set<OutboxMessage>().AddRange(outboxMessages);
    }
}
