/*
 * Wraps the CollectionsReportArchive set of the EF Core context for adding, finding, updating,
 * deleting and querying single entities. Changes are only tracked on the context, and nothing here
 * saves them.
 */
using Microsoft.EntityFrameworkCore;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.CollectionsReportArchive;
using MIS.Infrastructure.Contexts;

namespace MIS.Infrastructure.Repositories;

internal class CollectionsReportArchiveRepository : Repository<CollectionsReportArchive, PaymentId>,
    ICollectionsReportArchiveRepository

{
    private readonly DbSet<CollectionsReportArchive> _collectionsReportArchives;

    public CollectionsReportArchiveRepository(ApplicationDbContext dbContext) : base(dbContext)
    {
        _collectionsReportArchives = dbContext.Set<CollectionsReportArchive>();
    }


    /// <summary>
    /// Stages the entity for insert; the row is written only when the context saves.
    /// </summary>
    public async Task AddAsync(CollectionsReportArchive entity)
    {
        await _collectionsReportArchives.AddAsync(entity);
    }


    /// <summary>
    /// FindAsync checks tracked entities before querying and returns null for an unknown Id.
    /// </summary>
    public async Task<CollectionsReportArchive> GetByIdAsync(PaymentId id)
    {
        return await _collectionsReportArchives.FindAsync(id);
    }

    public async Task UpdateAsync(CollectionsReportArchive entity)
    {
        _collectionsReportArchives.Update(entity);
    }

    /// <summary>
    /// An unknown Id is ignored; otherwise the entity is marked for removal.
    /// </summary>
    public async Task DeleteAsync(PaymentId id)
    {
        var entity = await GetByIdAsync(id);
        if (entity != null)
        {
            _collectionsReportArchives.Remove(entity);
        }
    }

    /// <summary>
    /// Returns an unexecuted query over the whole set, so filters the caller adds run in the
    /// database.
    /// </summary>
    public async Task<IQueryable<CollectionsReportArchive>> GetAllAsync()
    {
        return _collectionsReportArchives.AsQueryable();
    }
}
