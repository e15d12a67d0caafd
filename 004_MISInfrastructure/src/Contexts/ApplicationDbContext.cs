using MIS.Application.Abstractions.Clock;
using MIS.Domain.Abstractions;
using Microsoft.EntityFrameworkCore;

namespace MIS.Infrastructure.Contexts;

/// <summary>
/// The program's own database: users, roles, menus, mappings, archives and the Cache.* tables.
/// Unlike the provider contexts it tracks changes, since the repositories update what they read.
/// </summary>
public sealed class ApplicationDbContext : DbContext, IUnitOfWork
{
    private readonly IDateTimeProvider _dateTimeProvider;

    public ApplicationDbContext(DbContextOptions<ApplicationDbContext> options, IDateTimeProvider dateTimeProvider)
        : base(options)
    {
        _dateTimeProvider = dateTimeProvider;
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.ApplyConfigurationsFromAssembly(typeof(ApplicationDbContext).Assembly);
        base.OnModelCreating(modelBuilder);
    }

    public override async Task<int> SaveChangesAsync(CancellationToken cancellationToken = new CancellationToken())
    {
        DbContextUtilities.AddDomainEventsAsOutboxMessages<Guid>(this, _dateTimeProvider);
        return await base.SaveChangesAsync(cancellationToken);
    }
}
