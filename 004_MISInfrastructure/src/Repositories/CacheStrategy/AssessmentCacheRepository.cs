/*
 * Reads and stages changes to cached assessment rows in an Entity Framework Core set keyed by
 * AssessmentID, which is built from decimal text. Adds, updates and removes sit in the context's
 * change tracker until the context is saved. Each method hides its base version with new, so calls
 * through a base Repository reference bypass it.
 */
using MIS.Domain.CacheDBStrategy;
using MIS.Domain.CacheDBStrategy.Assessments;
using MIS.Infrastructure.Contexts;
using Microsoft.EntityFrameworkCore;
using MIS.Domain.Assessments;

namespace MIS.Infrastructure.Repositories.CacheStrategy;

internal class AssessmentCacheRepository : Repository<AssessmentCache, MIS.Domain.Assessments.Assessment.AssessmentID>, IAssessmentCacheRepository
{
    private readonly DbSet<AssessmentCache> _dbSet;
    public AssessmentCacheRepository(ApplicationDbContext dbContext) : base(dbContext)
    {
        _dbSet = DbContext.Set<AssessmentCache>();
    }
        
    /// <summary>
    /// Text "42" parses to AssessmentID(42), and null, non-numeric or out-of-range text makes
    /// long.Parse throw. FindAsync returns an already tracked match without querying, and null when
    /// no row exists.
    /// </summary>
    public new async Task<AssessmentCache?> GetByIdAsync(string id)
    {
        return await _dbSet.FindAsync(new MIS.Domain.Assessments.Assessment.AssessmentID(long.Parse(id)));
    }

    public new async Task<IEnumerable<AssessmentCache>> GetAllAsync()
    {
        return await _dbSet.ToListAsync();
    }
        
    public new async Task<AssessmentCache> AddAsync(AssessmentCache entity)
    {
        await _dbSet.AddAsync(entity);
        return entity;
    }

    public new async Task UpdateAsync(AssessmentCache entity)
    {
        await Task.Run(() => _dbSet.Update(entity));
    }

    public new async Task DeleteAsync(string id)
    {
        var assessment = await _dbSet.FindAsync(new MIS.Domain.Assessments.Assessment.AssessmentID(long.Parse(id)));
        if (assessment != null)
        {
            _dbSet.Remove(assessment);
        }
    }

    public new async Task<int> CountAsync()
    {
        return await _dbSet.CountAsync();
    }
}
