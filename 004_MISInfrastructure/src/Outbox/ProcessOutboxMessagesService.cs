using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using MIS.Application.Abstractions.Clock;
using MIS.Domain.Abstractions;
using MIS.Infrastructure.Contexts;
using Newtonsoft.Json;

namespace MIS.Infrastructure.Outbox;

/// <summary>
/// Publishes the domain events stored as outbox messages, oldest first, a batch every few seconds.
/// Each message is marked processed; a message whose handlers fail keeps the error and is not
/// retried.
/// </summary>
internal sealed class ProcessOutboxMessagesService : BackgroundService
{
    private static readonly TimeSpan Interval = TimeSpan.FromSeconds(5);
    private const int BatchSize = 20;

    private readonly IServiceScopeFactory _scopeFactory;
    private readonly ILogger<ProcessOutboxMessagesService> _logger;

    public ProcessOutboxMessagesService(IServiceScopeFactory scopeFactory, ILogger<ProcessOutboxMessagesService> logger)
    {
        _scopeFactory = scopeFactory;
        _logger = logger;
    }

    /// <summary>
    /// The first batch runs at once, then one runs every 5 seconds. Errors outside shutdown are
    /// logged and the loop goes on.
    /// </summary>
    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // PeriodicTimer does not queue ticks. A batch longer than 5 seconds is followed directly
        // by the next one, not by a backlog.
        using var timer = new PeriodicTimer(Interval);
        do
        {
            try
            {
                await ProcessAsync(stoppingToken);
            }
            catch (Exception ex) when (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogError(ex, "Reading the outbox messages failed");
            }
        }
        while (await timer.WaitForNextTickAsync(stoppingToken));
    }

    private async Task ProcessAsync(CancellationToken cancellationToken)
    {
        // A new scope per batch gives a fresh DbContext, so nothing tracked carries over between
        // batches.
        using var scope = _scopeFactory.CreateScope();
        var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        var publisher = scope.ServiceProvider.GetRequiredService<IPublisher>();
        var dateTimeProvider = scope.ServiceProvider.GetRequiredService<IDateTimeProvider>();

        var outboxMessages = await dbContext.Set<OutboxMessage>()
            .Where(message => message.ProcessedOnUtc == null)
            .OrderBy(message => message.OccurredOnUtc)
            .Take(BatchSize)
            .ToListAsync(cancellationToken);

        foreach (var outboxMessage in outboxMessages)
        {
            try
            {
                var domainEvent = JsonConvert.DeserializeObject<IDomainEvent>(outboxMessage.Content, DbContextUtilities.JsonSerializerSettings)!;
                await publisher.Publish(domainEvent, cancellationToken);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Outbox message {Id} of type {Type} failed", outboxMessage.Id, outboxMessage.Type);
                outboxMessage.Error = ex.ToString();
            }
            // This is set whether or not publishing failed, which is why a failed message is never
            // picked up again.
            outboxMessage.ProcessedOnUtc = dateTimeProvider.UtcNow;
        }

        if (outboxMessages.Count > 0)
        {
            // If this save fails, the whole batch stays unprocessed and its events are published
            // again on the next tick.
            await dbContext.SaveChangesAsync(cancellationToken);
        }
    }
}
