using MIS.Domain.Agency;

namespace MIS.Domain.Collections.Collection;

public interface ICollectionAgencyRepository
{
    Task<IQueryable<CollectionAgency>> GetAllAsync();
    Task<CollectionAgency> GetByCodeAsync(AgencyCode agencyCode);
}
