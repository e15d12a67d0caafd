/*
 * Loads Location entities from the application context and stages changes to them, looking them up
 * by LocationCode. Add, update and delete only mark entities in the change tracker; none of these
 * methods calls SaveChanges, so changes persist only when the context is saved.
 */
using Microsoft.EntityFrameworkCore;
using MIS.Domain.Agency;
using MIS.Infrastructure.Contexts;

namespace MIS.Infrastructure.Repositories;

internal class LocationRepository : Repository<Location, LocationId>, ILocationRepository
{
    private readonly DbSet<Location> _locations;

    public LocationRepository(ApplicationDbContext dbContext)
        : base(dbContext)
    {
        _locations = DbContext.Set<Location>();
    }

    public async Task<Location?> GetByCodeAsync(LocationCode code, CancellationToken cancellationToken)
    {
        // SingleOrDefaultAsync returns null when there is no match and throws if more than one
        // location shares the code.
        return await _locations.SingleOrDefaultAsync(l => l.Code == code, cancellationToken);
    }

    public async Task<IEnumerable<Location>> GetAllAsync(CancellationToken cancellationToken)
    {
        return await _locations.ToListAsync(cancellationToken);
    }

    public async Task AddAsync(Location location, CancellationToken cancellationToken)
    {
        await _locations.AddAsync(location, cancellationToken);
    }

    public async Task UpdateAsync(Location location, CancellationToken cancellationToken)
    {
        _locations.Update(location);
    }

    public async Task DeleteAsync(LocationCode code, CancellationToken cancellationToken)
    {
        // Deleting an unknown code does nothing and raises no error.
        var location = await GetByCodeAsync(code, cancellationToken);
        if (location != null)
        {
            _locations.Remove(location);
        }
    }
}
