using MIS.Application.Abstractions.Clock;
using MIS.Domain.Abstractions;
using MIS.Infrastructure.Configurations;
using Microsoft.EntityFrameworkCore;

namespace MIS.Infrastructure.Contexts;

/// <summary>
/// The assessment system's database. Every query on this context is untracked unless a caller opts back in, so loaded entities must
/// be attached or re-queried with tracking before edits to them are saved.
/// </summary>
public sealed class AssessmentDbContext : DbContext, IUnitOfWork
{
    private readonly IDateTimeProvider _dateTimeProvider;

    public AssessmentDbContext(DbContextOptions<AssessmentDbContext> options, IDateTimeProvider dateTimeProvider)
           : base(options)
    {
        _dateTimeProvider = dateTimeProvider;
        ChangeTracker.QueryTrackingBehavior = QueryTrackingBehavior.NoTracking;
        // 60 minutes is 3600 seconds, the limit applied to every command issued through this
        // context.
        Database.SetCommandTimeout((int)(TimeSpan.FromMinutes(60).TotalSeconds)); // Set DefaultCommand Timeout to 60 Minutes
    }
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.ApplyConfigurationsFromAssembly(typeof(AssessmentDbContext).Assembly);
        base.OnModelCreating(modelBuilder);
    }

    public override async Task<int> SaveChangesAsync(CancellationToken cancellationToken = new CancellationToken())
    {
        try
        {

            // Outbox messages are added before the base save so they are written in the same
            // SaveChanges call as the entity changes.
            DbContextUtilities.AddDomainEventsAsOutboxMessages<Guid>(this, _dateTimeProvider);

            return await base.SaveChangesAsync(cancellationToken);
        }
        catch (Exception )
        {
            throw;
        }
    }
}
