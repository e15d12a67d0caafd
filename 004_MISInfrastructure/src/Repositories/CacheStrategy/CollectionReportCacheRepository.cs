/*
 * Reads and stages changes to cached collection report rows in an Entity Framework Core set keyed
 * by PaymentId. Lookups take an int and deletion takes a long, and both wrap the number in a
 * PaymentId key. Added, updated and removed rows only change the context's tracker and are written
 * when the context is saved.
 */
using MIS.Domain.CacheDBStrategy;
using MIS.Domain.CacheDBStrategy.Collections;
using MIS.Infrastructure.Contexts;
using Microsoft.EntityFrameworkCore;
using MIS.Domain.Collections;

namespace MIS.Infrastructure.Repositories.CacheStrategy;

internal class CollectionReportCacheRepository : Repository<CollectionReportCache, MIS.Domain.Collections.Collection.PaymentId>, ICollectionReportCacheRepository
{
    private readonly DbSet<CollectionReportCache> _dbSet;
    public CollectionReportCacheRepository(ApplicationDbContext dbContext) : base(dbContext)
    {
        _dbSet = DbContext.Set<CollectionReportCache>();
    }
        
    public new async Task<CollectionReportCache?> GetByIdAsync(int id)
    {
        return await _dbSet.FindAsync(new MIS.Domain.Collections.Collection.PaymentId(id));
    }

    public new async Task<IEnumerable<CollectionReportCache>> GetAllAsync()
    {
        return await _dbSet.ToListAsync();
    }
        
    public new async Task<CollectionReportCache> AddAsync(CollectionReportCache entity)
    {
        await _dbSet.AddAsync(entity);
        return entity;
    }

    public new async Task UpdateAsync(CollectionReportCache entity)
    {
        await Task.Run(() => _dbSet.Update(entity));
    }

    public new async Task DeleteAsync(long id)
    {
        // An id with no matching row leaves the tracker unchanged, so deleting the same id twice
        // has no further effect.
        var collection = await _dbSet.FindAsync(new MIS.Domain.Collections.Collection.PaymentId(id));
        if (collection != null)
        {
            _dbSet.Remove(collection);
        }
    }

    public new async Task<int> CountAsync()
    {
        return await _dbSet.CountAsync();
    }
}
