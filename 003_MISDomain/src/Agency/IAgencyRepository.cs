/*
 * Reads, adds and deletes agencies by their code; the read's result is nullable.
 */
namespace MIS.Domain.Agency;

public interface IAgencyRepository
{
    Task<Agency?> GetByCodeAsync(AgencyCode code, CancellationToken cancellationToken);

    Task AddAsync(Agency agency, CancellationToken cancellationToken);

    Task DeleteAsync(AgencyCode code, CancellationToken cancellationToken);
}
