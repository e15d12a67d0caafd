/*
 * Reads and stages changes to cached tax return rows in an Entity Framework Core set keyed by
 * TaxReturnId, taking numeric ids directly so no parsing step can fail. Adds, updates and removes
 * wait in the context's tracker until it is saved.
 */
using MIS.Domain.CacheDBStrategy;
using MIS.Domain.CacheDBStrategy.TaxReturns;
using MIS.Infrastructure.Contexts;
using Microsoft.EntityFrameworkCore;

namespace MIS.Infrastructure.Repositories.CacheStrategy;

internal class TaxReturnCacheRepository : Repository<TaxReturnCache, MIS.Domain.CacheDBStrategy.TaxReturns.TaxReturnId>, ITaxReturnCacheRepository
{
    private readonly DbSet<TaxReturnCache> _dbSet;

    public TaxReturnCacheRepository(ApplicationDbContext dbContext) : base(dbContext)
    {
        _dbSet = DbContext.Set<TaxReturnCache>();
    }
        
    public new async Task<TaxReturnCache?> GetByIdAsync(long id)
    {
        return await _dbSet.FindAsync(new TaxReturnId(id));
    }

    public new async Task<IEnumerable<TaxReturnCache>> GetAllAsync()
    {
        return await _dbSet.ToListAsync();
    }
        
    public new async Task<TaxReturnCache> AddAsync(TaxReturnCache entity)
    {
        // This only marks the entity as Added, and the returned reference is the same object that
        // was passed in.
        await _dbSet.AddAsync(entity);
        return entity;
    }

    public new async Task UpdateAsync(TaxReturnCache entity)
    {
        await Task.Run(() => _dbSet.Update(entity));
    }

    public new async Task DeleteAsync(long id)
    {
        var taxReturn = await _dbSet.FindAsync(new TaxReturnId(id));
        if (taxReturn != null)
        {
            _dbSet.Remove(taxReturn);
        }
    }

    public new async Task<int> CountAsync()
    {
        // Counts with a database query, so rows added here but not yet saved are not included.
        return await _dbSet.CountAsync();
    }
}
