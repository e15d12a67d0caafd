/*
 * Provides read-only, cancellable access to taxpayers, either by TaxPayerReferenceNumber or as a
 * full list.
 */
using MIS.Domain.PayerRegistration.Address;

namespace MIS.Domain.PayerRegistration.Taxpayer;

public interface ITaxpayerRepository
{
    Task<Taxpayer> GetByIdAsync(TaxPayerReferenceNumber id, CancellationToken cancellationToken);
    Task<IEnumerable<Taxpayer>> GetAllAsync(CancellationToken cancellationToken);
}
