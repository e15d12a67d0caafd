/*
 * Gives IPaymentMethodRepository its reads and writes over PaymentMethod rows keyed by
 * PaymentMethodCode, staging changes in the shared context without saving them.
 */
using MIS.Domain.Collections.Collection;
using MIS.Infrastructure.Contexts;
using Microsoft.EntityFrameworkCore;

namespace MIS.Infrastructure.Repositories
{
    internal class PaymentMethodRepository : Repository<PaymentMethod, PaymentMethodCode>, IPaymentMethodRepository
    {
        private readonly DbSet<PaymentMethod> _paymentMethods;

        public PaymentMethodRepository(ApplicationDbContext dbContext)
            : base(dbContext)
        {
            _paymentMethods = DbContext.Set<PaymentMethod>();
        }


        public async Task<PaymentMethod> GetByIdAsync(PaymentMethodCode id, CancellationToken cancellationToken)
        {
            // Reads without tracking, so the returned object is detached and edits to it need
            // UpdateAsync to be stored.
            var paymentMethod = await _paymentMethods.AsNoTracking()
                .FirstOrDefaultAsync(pm => pm.Id == id, cancellationToken);
            return paymentMethod;
        }

        public async Task<IQueryable<PaymentMethod>> GetAllAsync(CancellationToken cancellationToken)
        {
            // Returns the unexecuted query, which callers can compose filters on before running
            // it.
            return _paymentMethods.AsQueryable();
        }

        public async Task AddAsync(PaymentMethod paymentMethod, CancellationToken cancellationToken)
        {
            await _paymentMethods.AddAsync(paymentMethod, cancellationToken);
        }

        public async Task UpdateAsync(PaymentMethod paymentMethod, CancellationToken cancellationToken)
        {
            await Task.Run(() => _paymentMethods.Update(paymentMethod));
        }

        public async Task DeleteAsync(PaymentMethodCode id, CancellationToken cancellationToken)
        {
            // Remove attaches the detached instance from GetByIdAsync and marks it Deleted; an
            // unknown code does nothing.
            var paymentMethod = await GetByIdAsync(id, cancellationToken);
            if (paymentMethod != null)
            {
                _paymentMethods.Remove(paymentMethod);
            }
        }
    }
}
