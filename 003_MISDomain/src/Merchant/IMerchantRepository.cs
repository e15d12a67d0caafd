/*
 * Declares cancellable CRUD access to merchants keyed by a plain int. GetAllAsync returns an
 * IEnumerable rather than a composable query.
 */
using MIS.Domain.Merchant;

namespace MIS.Domain.Merchant;

public interface IMerchantRepository
{
    Task<Merchant> GetByIdAsync(int id, CancellationToken cancellationToken);
    Task<IEnumerable<Merchant>> GetAllAsync(CancellationToken cancellationToken);
    Task AddAsync(Merchant merchant, CancellationToken cancellationToken);
    Task UpdateAsync(Merchant merchant, CancellationToken cancellationToken);
    Task DeleteAsync(int id, CancellationToken cancellationToken);
}
