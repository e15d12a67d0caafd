/*
 * Reads and stages changes to agencies keyed by agency code, using the agency set of the shared
 * application context. As with agency locations, add, update and remove only change tracked state,
 * and the save is left to the caller.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using MIS.Domain.Agency;
using MIS.Infrastructure.Contexts;

namespace MIS.Infrastructure.Repositories;

internal class AgencyRepository : Repository<Agency, AgencyCode>, IAgencyRepository
{
    private readonly DbSet<Agency> _agencies;

    public AgencyRepository(ApplicationDbContext dbContext)
        : base(dbContext)
    {
        _agencies = DbContext.Set<Agency>();
    }

    /// <summary>
    /// SingleOrDefault throws if more than one agency has the code, and gives null when none does.
    /// </summary>
    public async Task<Agency?> GetByCodeAsync(AgencyCode code, CancellationToken cancellationToken)
        => await _agencies.SingleOrDefaultAsync(a => a.Id == code, cancellationToken);

    public async Task<IEnumerable<Agency>> GetAllAsync(CancellationToken cancellationToken)
        => await _agencies.ToListAsync(cancellationToken);

    public async Task AddAsync(Agency agency, CancellationToken cancellationToken)
        => await _agencies.AddAsync(agency, cancellationToken);

    public async Task UpdateAsync(Agency agency, CancellationToken cancellationToken)
        => await Task.Run(() => _agencies.Update(agency));

    /// <summary>
    /// Deleting an unknown code does nothing.
    /// </summary>
    public async Task DeleteAsync(AgencyCode code, CancellationToken cancellationToken)
    {
        Agency? agency = await GetByCodeAsync(code, cancellationToken);

        if (agency is not null)
        {
            _agencies.Remove(agency);
        }
    }
}
