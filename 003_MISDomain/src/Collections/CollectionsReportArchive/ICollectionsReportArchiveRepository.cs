/*
 * Declares CRUD access to archived collection reports, keyed by the same PaymentId type used for
 * live collection reports. No method takes a CancellationToken.
 */
using MIS.Domain.Collections.Collection;

namespace MIS.Domain.Collections.CollectionsReportArchive
{
    public interface ICollectionsReportArchiveRepository
    {
        Task<CollectionsReportArchive> GetByIdAsync(PaymentId id);
        Task<IQueryable<CollectionsReportArchive>> GetAllAsync();
        Task AddAsync(CollectionsReportArchive entity);
        Task UpdateAsync(CollectionsReportArchive entity);
        Task DeleteAsync(PaymentId id);
    }
}
