/*
 * Reads and stages changes to cached tax certificate rows in an Entity Framework Core set whose
 * key, TaxCertificateId, wraps text. Lookup passes the text through unchanged, while deletion
 * builds the key from a number's decimal form. Changes wait in the context's tracker until it is
 * saved.
 */
using MIS.Domain.CacheDBStrategy;
using MIS.Domain.CacheDBStrategy.TaxCertificate;
using MIS.Infrastructure.Contexts;
using Microsoft.EntityFrameworkCore;

namespace MIS.Infrastructure.Repositories.CacheStrategy;

internal class TaxCertificateCacheRepository : Repository<TaxCertificateCache, MIS.Domain.CacheDBStrategy.TaxCertificate.TaxCertificateId>, ITaxCertificateCacheRepository
{
    private readonly DbSet<TaxCertificateCache> _dbSet;
    public TaxCertificateCacheRepository(ApplicationDbContext dbContext) : base(dbContext)
    {
        _dbSet = DbContext.Set<TaxCertificateCache>();
    }
        
    public new async Task<TaxCertificateCache?> GetByIdAsync(string id)
    {
        return await _dbSet.FindAsync(new TaxCertificateId(id));
    }

    public new async Task<IEnumerable<TaxCertificateCache>> GetAllAsync()
    {
        return await _dbSet.ToListAsync();
    }
        
    public new async Task<TaxCertificateCache> AddAsync(TaxCertificateCache entity)
    {
        await _dbSet.AddAsync(entity);
        return entity;
    }

    public new async Task UpdateAsync(TaxCertificateCache entity)
    {
        await Task.Run(() => _dbSet.Update(entity));
    }

    public new async Task DeleteAsync(long id)
    {
        // The long becomes its digits, so 123 looks up "123"; a stored key such as "00123" would
        // not match, and nothing is removed.
        var certificate = await _dbSet.FindAsync(new TaxCertificateId(id.ToString()));
        if (certificate != null)
        {
            _dbSet.Remove(certificate);
        }
    }

    public new async Task<int> CountAsync()
    {
        return await _dbSet.CountAsync();
    }
}
