/*
 * Commits staged changes; the handlers here call it after their service step and ignore the
 * returned int.
 */
namespace MIS.Domain.Abstractions;

public interface IUnitOfWork
{
    Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
}
