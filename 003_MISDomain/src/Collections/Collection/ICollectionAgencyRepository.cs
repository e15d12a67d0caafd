using MIS.Domain.Agency;
using MIS.Domain.Collections.Collection.DTOs;

namespace MIS.Domain.Collections.Collection;

/// <summary>
/// Read access to the collection agencies of the collection provider.
/// </summary>
public interface ICollectionAgencyRepository
{
    Task<IQueryable<CollectionAgency>> GetAllAsync();

    Task<CollectionAgency> GetByCodeAsync(AgencyCode agencyCode);

    Task<IQueryable<CollectionAgency>> GetFilterableAllQAsync(CollectionAgencyFilter filter);
}
