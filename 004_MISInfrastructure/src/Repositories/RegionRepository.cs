/*
 * Handles Region rows keyed by RegionId, whose callers pass ids as strings that are parsed to int.
 * Writes are staged in the context for the caller to save.
 */
using MIS.Domain.PayerRegistration;
using MIS.Domain.PayerRegistration.Region;
using MIS.Infrastructure.Contexts;
using Microsoft.EntityFrameworkCore;

namespace MIS.Infrastructure.Repositories
{
    internal class RegionRepository : Repository<Region, RegionId>, IRegionRepository
    {
        private readonly DbSet<Region> _dbSet;

        public RegionRepository(ApplicationDbContext dbContext) : base(dbContext)
        {
            _dbSet = DbContext.Set<Region>();
        }

        public async Task<Region> GetByIdAsync(string id)
        {
            // int.Parse throws on non-numeric text, so "42" finds RegionId(42) while "x" fails
            // before any lookup.
            return await _dbSet.FindAsync(new RegionId(int.Parse(id)));
        }

        public async Task<IEnumerable<Region>> GetAllAsync()
        {
            return await _dbSet.ToListAsync();
        }

        public async Task<Region> AddAsync(Region entity)
        {
            await _dbSet.AddAsync(entity);
            return entity;
        }

        public async Task UpdateAsync(Region entity)
        {
            await Task.Run(() => _dbSet.Update(entity));
        }

        public async Task DeleteAsync(string id)
        {
            // An id with no row is ignored rather than reported.
            var entity = await _dbSet.FindAsync(new RegionId(int.Parse(id)));
            if (entity != null)
            {
                _dbSet.Remove(entity);
            }
        }

        public async Task<int> CountAsync()
        {
            // The count runs in the database, without loading rows.
            return await _dbSet.CountAsync();
        }
    }
}
