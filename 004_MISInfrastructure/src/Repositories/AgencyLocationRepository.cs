/*
 * Reads and stages changes to agency locations. Each location is identified by the pair of an
 * agency code and a location code, and is read through the entity set taken from the shared
 * application context. Add, update and delete only mark entities in that context's change tracker.
 * None of these methods persists, so a save on the same context must follow.
 */
using Microsoft.EntityFrameworkCore;
using MIS.Domain.Agency;
using MIS.Infrastructure.Contexts;

namespace MIS.Infrastructure.Repositories;

internal class AgencyLocationRepository : Repository<AgencyLocation, AgencyLocationId>, IAgencyLocationRepository
{
    private readonly DbSet<AgencyLocation> _agencyLocations;

    public AgencyLocationRepository(ApplicationDbContext dbContext)
        : base(dbContext)
    {
        _agencyLocations = DbContext.Set<AgencyLocation>();
    }

    public async Task AddAsync(AgencyLocation agencyLocation)
        => await _agencyLocations.AddAsync(agencyLocation);

    /// <summary>
    /// Both codes must match. When no row has that pair, the result is null.
    /// </summary>
    public async Task<AgencyLocation> GetByIdAsync(AgencyCode agencyCode, LocationCode locationCode)
        => await _agencyLocations.FirstOrDefaultAsync(al =>
                al.AgencyCode == agencyCode &&
                al.LocationCode == locationCode);

    public async Task UpdateAsync(AgencyLocation agencyLocation)
        => _agencyLocations.Update(agencyLocation);

    public async Task DeleteAsync(AgencyCode agencyCode, LocationCode locationCode)
    {
        AgencyLocation? agencyLocation = await GetByIdAsync(agencyCode, locationCode);

        if (agencyLocation is not null)
        {
            _agencyLocations.Remove(agencyLocation);
        }
    }

    public async Task<IEnumerable<AgencyLocation>> GetAllAsync()
        => await _agencyLocations.ToListAsync();
}
