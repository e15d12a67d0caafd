/*
 * Declares user access mapping. It has parallel get, list, add, update and delete operations for
 * the agencies and the revenue offices assigned to a user. It also lists all collection agencies
 * and revenue offices, and has one call that writes an agency together with its revenue offices.
 * Every member takes a cancellation token.
 */
using MIS.Application.Users.UserAgencies.DTO;
using MIS.Domain.Users.UserAgencies;
using MIS.Domain.Users.UserRevenueOffice;

namespace MIS.Application.Users.UserAgencies;

public interface IUserAgencyLocationMappingService
{
    /// <summary>
    /// Lookups by user return a non-nullable sequence, while the list-all members may return null.
    /// </summary>
    Task<IEnumerable<UserAgencyDto>> GetUserAgenciesByUserIdAsync(Guid userId, CancellationToken cancellationToken);
    /// <summary>
    /// Keyed by UserAgencyId, a separate type from the Guid user id that the lookup above takes.
    /// </summary>
    Task<UserAgencyDto?> GetUserAgencyByIdAsync(UserAgencyId id, CancellationToken cancellationToken);
    Task<IEnumerable<UserAgencyDto>?> GetAllUserAgenciesAsync(CancellationToken cancellationToken);
    Task AddUserAgencyAsync(UserAgency userAgency, CancellationToken cancellationToken);
    Task UpdateUserAgencyAsync(UserAgency userAgency, CancellationToken cancellationToken);
    Task DeleteUserAgencyAsync(UserAgencyId id, CancellationToken cancellationToken);

    Task<IEnumerable<UserRevenueOfficeDto>> GetUserRevenueOfficesByUserIdAsync(Guid userId, CancellationToken cancellationToken);
    Task<UserRevenueOfficeDto?> GetUserRevenueOfficeByIdAsync(UserRevenueOfficeId id, CancellationToken cancellationToken);
    Task<IEnumerable<UserRevenueOfficeDto>?> GetAllUserRevenueOfficesAsync(CancellationToken cancellationToken);
    Task AddUserRevenueOfficeAsync(UserRevenueOffice userRevenueOffice, CancellationToken cancellationToken);
    Task UpdateUserRevenueOfficeAsync(UserRevenueOffice userRevenueOffice, CancellationToken cancellationToken);
    Task DeleteUserRevenueOfficeAsync(UserRevenueOfficeId id, CancellationToken cancellationToken);

    Task<IEnumerable<CollectionAgencyDto>?> GetAllCollectionAgenciesAsync(CancellationToken cancellationToken);
    Task<IEnumerable<RevenueOfficeDto>?> GetAllRevenueOfficesAsync(CancellationToken cancellationToken);


    /// <summary>
    /// Takes the agency mapping and its array of revenue-office mappings in one call, so both are
    /// added or updated together.
    /// </summary>
    Task AddOrUpdateUserAgencyWithRevenueOfficesAsync(UserAgency userAgency, UserRevenueOffice[] userRevenueOffices, CancellationToken cancellationToken);
}
