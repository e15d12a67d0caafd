/*
 * Lists, reads, adds and deletes agency-location assignments, addressing a single one by its pair
 * of agency and location codes.
 */
namespace MIS.Domain.Agency;

public interface IAgencyLocationRepository
{
    Task<IEnumerable<AgencyLocation>> GetAllAsync();

    Task<AgencyLocation> GetByIdAsync(AgencyCode agencyCode, LocationCode locationCode);

    Task AddAsync(AgencyLocation agencyLocation);

    Task DeleteAsync(AgencyCode agencyCode, LocationCode locationCode);
}
