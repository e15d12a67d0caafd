/*
 * Has the same string-keyed shape as the LGA region store, for Region entities. Region.Region is
 * qualified because the namespace and the class share a name.
 */
using MIS.Domain.PayerRegistration.Region;

namespace MIS.Domain.PayerRegistration;

public interface IRegionRepository
{
    Task<Region.Region> GetByIdAsync(string id);
    Task<IEnumerable<Region.Region>> GetAllAsync();
    Task<Region.Region> AddAsync(Region.Region entity);
    Task UpdateAsync(Region.Region entity);
    Task DeleteAsync(string id);
    Task<int> CountAsync();
}
