/*
 * Stores and reads UserRevenueOffice rows through the application's EF Core context. Reads return
 * tracked entities, which lets UpdateAsync copy values onto a loaded row and lets AddAsync see
 * rows that DeleteRange has already marked as deleted. All writes only change tracker state;
 * saving happens outside this class.
 */
using Microsoft.EntityFrameworkCore;
using MIS.Domain.Users.UserRevenueOffice;
using MIS.Infrastructure.Contexts;

namespace MIS.Infrastructure.Repositories;

internal class UserRevenueOfficeRepository : Repository<UserRevenueOffice, UserRevenueOfficeId>, IUserRevenueOfficeRepository
{
    private readonly DbSet<UserRevenueOffice> _userRevenueOffices;

    public UserRevenueOfficeRepository(ApplicationDbContext dbContext) : base(dbContext)
    {
        _userRevenueOffices = dbContext.Set<UserRevenueOffice>();
    }

    /// <summary>
    /// Hides the base GetByIdAsync, so callers that use the base type get the base method instead.
    /// SingleOrDefaultAsync throws if more than one row has the id.
    /// </summary>
    public new async Task<UserRevenueOffice> GetByIdAsync(UserRevenueOfficeId id, CancellationToken cancellationToken)
    {
        return await _userRevenueOffices.SingleOrDefaultAsync(uro => uro.Id == id, cancellationToken);
    }

    public async Task<IEnumerable<UserRevenueOffice>> GetByUserIdAsync(Guid userId, CancellationToken cancellationToken)
    {
        return await _userRevenueOffices
            .Where(uro => uro.UserId == userId)
            .ToListAsync(cancellationToken);
    }

    public async Task<IEnumerable<UserRevenueOffice>> GetAllAsync(CancellationToken cancellationToken)
    {
        return await _userRevenueOffices.ToListAsync(cancellationToken);
    }

    public async Task AddAsync(UserRevenueOffice userRevenueOffice, CancellationToken cancellationToken)
    {
        // A duplicate is the same UserId and RevenueOfficeCode pair. The query tracks, so a row
        // already marked for deletion (DeleteRange) comes back in that state and counts as absent.
        var exists = await _userRevenueOffices
            .SingleOrDefaultAsync(x => x.UserId == userRevenueOffice.UserId && x.RevenueOfficeCode == userRevenueOffice.RevenueOfficeCode, cancellationToken);

        if (exists == null || DbContext.Entry(exists).State == EntityState.Deleted)
        {
            await _userRevenueOffices.AddAsync(userRevenueOffice, cancellationToken);
        }
    }

    public async Task UpdateAsync(UserRevenueOffice userRevenueOffice, CancellationToken cancellationToken)
    {
        // Copies the incoming values onto the tracked row that was loaded, so only the properties
        // that differ are marked as modified.
        var existing = await GetByIdAsync(userRevenueOffice.Id, cancellationToken);
        if (existing != null)
        {
            DbContext.Entry(existing).CurrentValues.SetValues(userRevenueOffice);
        }
        else
        {
            throw new KeyNotFoundException("The UserRevenueOffice to update was not found.");
        }
    }

    public async Task DeleteAsync(UserRevenueOfficeId id, CancellationToken cancellationToken)
    {
        // An unknown id is ignored silently, while UpdateAsync throws for one.
        var entity = await GetByIdAsync(id, cancellationToken);
        if (entity != null)
        {
            _userRevenueOffices.Remove(entity);
        }
    }

    public void DeleteRange(List<UserRevenueOffice> userRevenueOffices)
    {
        // A null or empty list leaves the tracker untouched.
        if (userRevenueOffices == null || userRevenueOffices.Count == 0)
        {
            return;
        }

        _userRevenueOffices.RemoveRange(userRevenueOffices);

        foreach (var userRevenueOffice in userRevenueOffices)
        {
            _userRevenueOffices.Entry(userRevenueOffice).State = EntityState.Deleted;
        }
    }
}
