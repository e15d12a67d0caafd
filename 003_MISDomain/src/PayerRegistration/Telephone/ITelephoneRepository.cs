/*
 * Provides read-only, cancellable telephone access: one Telephone per TaxPayerReferenceNumber, or
 * the full list.
 */
using MIS.Domain.PayerRegistration.Taxpayer;
namespace MIS.Domain.PayerRegistration.Telephone;

public interface ITelephoneRepository
{
    Task<Telephone> GetByIdAsync(TaxPayerReferenceNumber id, CancellationToken cancellationToken);
    Task<IEnumerable<Telephone>> GetAllAsync(CancellationToken cancellationToken);
}
