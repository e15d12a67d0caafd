/*
 * Reads, adds, updates and removes user-agency links through a DbSet cached in the constructor.
 * Queries here are tracked, so UpdateAsync and DeleteAsync load the entity with GetByIdAsync and
 * then change or remove that tracked instance. No method saves, so every change reaches the
 * database only when the context's changes are saved.
 */
using MIS.Domain.Users.UserAgencies;
using MIS.Infrastructure.Contexts;
using Microsoft.EntityFrameworkCore;

namespace MIS.Infrastructure.Repositories
{
    internal class UserAgencyRepository : Repository<UserAgency, UserAgencyId>, IUserAgencyRepository
    {
        private readonly DbSet<UserAgency> _userAgencies;

        public UserAgencyRepository(ApplicationDbContext dbContext) : base(dbContext)
        {
            _userAgencies = DbContext.Set<UserAgency>();
        }

        /// <summary>
        /// The result is tracked, so later edits to it are picked up when the context is saved.
        /// </summary>
        public async Task<UserAgency?> GetByIdAsync(UserAgencyId id, CancellationToken cancellationToken)
        {
            return await _userAgencies
                .SingleOrDefaultAsync(a => a.Id == id, cancellationToken);
        }

        public async Task<IEnumerable<UserAgency>> GetByUserIdAsync(Guid userId, CancellationToken cancellationToken)
        {
            return await _userAgencies
                .Where(a => a.UserId == userId)
                .Select(x => x)
                .ToListAsync();
        }

        public async Task<IEnumerable<UserAgency>> GetAllAsync(CancellationToken cancellationToken)
        {
            return await _userAgencies.ToListAsync(cancellationToken);
        }

        public async Task AddAsync(UserAgency userAgency, CancellationToken cancellationToken)
        {
            // Duplicates are judged by user and agency code, not by Id. More than one existing
            // match makes SingleOrDefault throw. The query tracks, so a link already marked for
            // deletion (DeleteRange) comes back in that state and counts as absent.
            var exists = await _userAgencies
                .SingleOrDefaultAsync(x => x.UserId == userAgency.UserId && x.AgencyCode == userAgency.AgencyCode, cancellationToken);
            
            // If an active link already matches, the new one is dropped without error.
            if (exists == null || DbContext.Entry(exists).State == EntityState.Deleted)
            {
                await _userAgencies.AddAsync(userAgency, cancellationToken);
            }
        }

        public async Task UpdateAsync(UserAgency userAgency, CancellationToken cancellationToken)
        {
            var userAgencyToUpdate = await GetByIdAsync(userAgency.Id, cancellationToken);

            if (userAgencyToUpdate != null)
            {
                // Copies property values from the passed object onto the tracked entity, matched
                // by name. An unknown Id changes nothing.
                DbContext.Entry(userAgencyToUpdate).CurrentValues.SetValues(userAgency);
            }
        }

        public async Task DeleteAsync(UserAgencyId id, CancellationToken cancellationToken)
        {
            var userAgency = await GetByIdAsync(id, cancellationToken);

            // A missing id is a no-op.
            if (userAgency != null)
                _userAgencies.Remove(userAgency);
        }

        public void DeleteRange(List<UserAgency> userAgencies)
        {
            if (userAgencies == null || !userAgencies.Any())
            {
                return;
            }
            
            _userAgencies.RemoveRange(userAgencies);
            // Every entry ends in the Deleted state. AddAsync treats a Deleted match as absent, so
            // the same user and agency pair can be re-added before saving.
            foreach (var agency in userAgencies)
            {
                _userAgencies.Entry(agency).State = EntityState.Deleted;
            }
        }
    }
}
