/*
 * Reads, adds and deletes locations by their code; the read's result is nullable.
 */
namespace MIS.Domain.Agency;

public interface ILocationRepository
{
    Task<Location?> GetByCodeAsync(LocationCode code, CancellationToken cancellationToken);

    Task AddAsync(Location location, CancellationToken cancellationToken);

    Task DeleteAsync(LocationCode code, CancellationToken cancellationToken);
}
