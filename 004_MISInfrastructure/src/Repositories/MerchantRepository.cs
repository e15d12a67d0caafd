/*
 * Loads Merchant entities by their integer id and stages changes to them, wrapping that id into a
 * MerchantId for each query. Writes only mark entities in the change tracker and persist once the
 * context is saved.
 */
using Microsoft.EntityFrameworkCore;
using MIS.Domain.Merchant;
using MIS.Infrastructure.Contexts;

namespace MIS.Infrastructure.Repositories;

internal class MerchantRepository : Repository<Merchant, MerchantId>, IMerchantRepository
{
    private readonly DbSet<Merchant> _marchants;

    public MerchantRepository(ApplicationDbContext dbContext)
        : base(dbContext)
    {
        _marchants = DbContext.Set<Merchant>();
    }

    public async Task<Merchant?> GetByIdAsync(int id, CancellationToken cancellationToken)
    {
        // Comparing with a new MerchantId matches against the typed key; the result is null if no
        // merchant has it and an exception is thrown if more than one does.
        return await _marchants.SingleOrDefaultAsync(m => m.Id == new MerchantId(id), cancellationToken);
    }

    public async Task<IEnumerable<Merchant>> GetAllAsync(CancellationToken cancellationToken)
    {
        return await _marchants.ToListAsync(cancellationToken);
    }

    public async Task AddAsync(Merchant merchant, CancellationToken cancellationToken)
    {
        await _marchants.AddAsync(merchant, cancellationToken);
    }

    public async Task UpdateAsync(Merchant merchant, CancellationToken cancellationToken)
    {
        _marchants.Update(merchant);
    }

    public async Task DeleteAsync(int id, CancellationToken cancellationToken)
    {
        // An id with no merchant leaves the set unchanged without error.
        var merchant = await GetByIdAsync(id, cancellationToken);
        if (merchant != null)
        {
            _marchants.Remove(merchant);
        }
    }
}
