/*
 * Reads direct assessments: a lookup by id, a full list, and a query built from optional filters
 * that is returned unexecuted for callers to enumerate or page.
 */
using Microsoft.EntityFrameworkCore;
using MIS.Domain.TaxReturns.DirectAssessments;
using MIS.Infrastructure.Contexts;

namespace MIS.Infrastructure.Repositories;

public class DirectAssessmentRepository(
    SelfServiceProviderDbContext dbContext) : IDirectAssessmentRepository
{
    private readonly SelfServiceProviderDbContext _dbContext;

    private readonly DbSet<DirectAssessment> _directAssessments = dbContext.Set<DirectAssessment>();

    public async Task<DirectAssessment?> GetByIdAsync(DirectAssessmentId id)
    {
        // Null when no id matches.
        return await _directAssessments.FirstOrDefaultAsync(e => e.Id == id);
    }

    public async Task<IEnumerable<DirectAssessment>> GetAllAsync()
    {
        return await _directAssessments.ToListAsync();
    }

    public async Task<IQueryable<DirectAssessment>> GetFiltrableAllQAsync(DAFilter daFilter)
    {
        // A null filter value turns its Where into a no-op, so any mix of bounds works. Date and
        // year bounds are inclusive, and TaxYear is converted to an int before comparing. LastId
        // keeps only ids strictly above it; for example, LastId 50 yields ids from 51 on.
        var query = _directAssessments.AsQueryable()
            .Where(x => !daFilter.StartDate.HasValue || x.AddedOn >= daFilter.StartDate.Value)
            .Where(x => !daFilter.EndDate.HasValue || x.AddedOn <= daFilter.EndDate.Value)
            .Where(x => !daFilter.YearFrom.HasValue || Convert.ToInt32(x.TaxYear) >= daFilter.YearFrom.Value)
            .Where(x => !daFilter.YearTo.HasValue || Convert.ToInt32(x.TaxYear) <= daFilter.YearTo.Value)
            .Where(x => !daFilter.LastId.HasValue || x.Id.Value > daFilter.LastId.Value);

        return await Task.FromResult(query);
    }
}
