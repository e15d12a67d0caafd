/*
 * Provides read-only, cancellable access to tax agents, either by TaxAgentReferenceNumber or as a
 * full list.
 */
using MIS.Domain.PayerRegistration.Address;
namespace MIS.Domain.PayerRegistration.TaxAgent;

public interface ITaxAgentRepository
{
    Task<TaxAgent> GetByIdAsync(TaxAgentReferenceNumber id, CancellationToken cancellationToken);
    Task<IEnumerable<TaxAgent>> GetAllAsync(CancellationToken cancellationToken);
}
