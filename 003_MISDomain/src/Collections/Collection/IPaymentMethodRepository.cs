/*
 * Declares cancellable persistence for payment methods keyed by PaymentMethodCode: fetch one,
 * fetch all as a composable query, add, update and delete.
 */
namespace MIS.Domain.Collections.Collection;

public interface IPaymentMethodRepository
{
    Task<PaymentMethod> GetByIdAsync(PaymentMethodCode id, CancellationToken cancellationToken);
    Task<IQueryable<PaymentMethod>> GetAllAsync(CancellationToken cancellationToken);
    Task AddAsync(PaymentMethod paymentMethod, CancellationToken cancellationToken);
    Task UpdateAsync(PaymentMethod paymentMethod, CancellationToken cancellationToken);
    Task DeleteAsync(PaymentMethodCode id, CancellationToken cancellationToken);
}
