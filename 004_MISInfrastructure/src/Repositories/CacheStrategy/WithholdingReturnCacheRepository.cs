/*
 * Reads and stages changes to cached withholding return rows in an Entity Framework Core set keyed
 * by WithholdingReturnId, taking identifiers as decimal text parsed to a long. Changes wait in the
 * context's tracker until it is saved, and each method hides its base version with new.
 */
using MIS.Domain.CacheDBStrategy;
using MIS.Domain.CacheDBStrategy.WithholdingReturn;
using MIS.Infrastructure.Contexts;
using Microsoft.EntityFrameworkCore;

namespace MIS.Infrastructure.Repositories.CacheStrategy;

internal class WithholdingReturnCacheRepository : Repository<WithholdingReturnCache, MIS.Domain.CacheDBStrategy.WithholdingReturn.WithholdingReturnId>, IWithholdingReturnCacheRepository
{
    private readonly DbSet<WithholdingReturnCache> _dbSet;
    public WithholdingReturnCacheRepository(ApplicationDbContext dbContext) : base(dbContext)
    {
        _dbSet = DbContext.Set<WithholdingReturnCache>();
    }
        
    public new async Task<WithholdingReturnCache?> GetByIdAsync(string id)
    {
        return await _dbSet.FindAsync(new WithholdingReturnId(long.Parse(id)));
    }

    public new async Task<IEnumerable<WithholdingReturnCache>> GetAllAsync()
    {
        return await _dbSet.ToListAsync();
    }
        
    public new async Task<WithholdingReturnCache> AddAsync(WithholdingReturnCache entity)
    {
        await _dbSet.AddAsync(entity);
        return entity;
    }

    public new async Task UpdateAsync(WithholdingReturnCache entity)
    {
        await Task.Run(() => _dbSet.Update(entity));
    }

    public new async Task DeleteAsync(string id)
    {
        // Parsing happens before any lookup, so text like "abc" throws instead of quietly deleting
        // nothing, while a valid id with no row is ignored.
        var withholdingReturn = await _dbSet.FindAsync(new WithholdingReturnId(long.Parse(id)));
        if (withholdingReturn != null)
        {
            _dbSet.Remove(withholdingReturn);
        }
    }

    public new async Task<int> CountAsync()
    {
        return await _dbSet.CountAsync();
    }
}
