/*
 * Links users to collection agencies and revenue offices, and returns those links as DTOs that
 * also carry the agency or office name. Reads load the link rows first, then match them to
 * collection agencies by agency code, or to revenue offices by code, where an office's code is the
 * string form of its id. When no match is found, the name is left null and the row is still
 * returned. Writes pass single entities straight to the repositories, except for one combined
 * method that replaces all of a user's agency and revenue-office links.
 */
using MIS.Application.Users.UserAgencies;
using MIS.Application.Users.UserAgencies.DTO;
using MIS.Domain.Collections.Collection;
using MIS.Domain.PayerRegistration.RevenueOffice;
using MIS.Domain.PayerRegistration.RevenueOffice.DTOs;
using MIS.Domain.Users.UserAgencies;
using MIS.Domain.Users.UserRevenueOffice;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MIS.Infrastructure.Services
{
    public class UserAgencyLocationMappingService : IUserAgencyLocationMappingService
    {
        /// <summary>
        /// These four injected repositories are set once in the constructor and are the only state
        /// the service keeps between calls.
        /// </summary>
        private readonly IUserAgencyRepository _userAgencyRepository;
        private readonly IUserRevenueOfficeRepository _userRevenueOfficeRepository;
        private readonly ICollectionAgencyRepository _collectionAgencyRepository;
        private readonly IRevenueOfficeRepository _revenueOfficeRepository;

        public UserAgencyLocationMappingService(
            IRevenueOfficeRepository revenueOfficeRepository,
            ICollectionAgencyRepository collectionAgencyRepository,
            IUserAgencyRepository userAgencyRepository,
            IUserRevenueOfficeRepository userRevenueOfficeRepository)
        {
            _userAgencyRepository = userAgencyRepository;
            _userRevenueOfficeRepository = userRevenueOfficeRepository;
            _collectionAgencyRepository = collectionAgencyRepository;
            _revenueOfficeRepository = revenueOfficeRepository;
        }

        public async Task<UserAgencyDto?> GetUserAgencyByIdAsync(UserAgencyId id,
            CancellationToken cancellationToken)
        {
            // If no link row has this id, the method returns null without querying agencies.
            var userAgency = await _userAgencyRepository.GetByIdAsync(id, cancellationToken);
            if (userAgency == null)
                return null;

            // The agency name comes from a second query. SingleOrDefaultAsync returns null when no
            // agency has the code, which leaves AgencyName null, and it throws when two agencies
            // share the code.
            var collectionAgencies = await _collectionAgencyRepository.GetAllAsync();
            var collectionAgency = await collectionAgencies
                .SingleOrDefaultAsync(c => c.AgencyCode == userAgency.AgencyCode, cancellationToken);

            return new UserAgencyDto
            {
                Id = userAgency.Id.Value,
                UserId = userAgency.UserId,
                AgencyCode = userAgency.AgencyCode,
                AgencyName = collectionAgency?.AgencyName,
                CreatedDate = userAgency.CreatedDate,
                IsActive = userAgency.IsActive,
                CreatedBy = userAgency.CreatedBy
            };
        }

        public async Task<IEnumerable<UserAgencyDto>> GetAllUserAgenciesAsync(CancellationToken cancellationToken)
        {
            var collectionAgencies = await _collectionAgencyRepository.GetAllAsync();
            // GroupJoin followed by SelectMany over DefaultIfEmpty is a left outer join. A user
            // agency with no matching code still produces one DTO with a null AgencyName. A user
            // agency whose code matches two collection agencies produces two DTOs, one for each
            // name.
            return (await _userAgencyRepository.GetAllAsync(cancellationToken))
                .GroupJoin(collectionAgencies, userAgency => userAgency.AgencyCode, collectionAgency => collectionAgency.AgencyCode,
                    (userAgency, agenciesGroup) => new
                    {
                        userAgency, agenciesGroup
                    }).SelectMany(a => a.agenciesGroup.DefaultIfEmpty(), (a, collectionAgency) => new UserAgencyDto
                {
                    Id = a.userAgency.Id.Value,
                    UserId = a.userAgency.UserId,
                    AgencyCode = a.userAgency.AgencyCode,
                    CreatedDate = a.userAgency.CreatedDate,
                    IsActive = a.userAgency.IsActive,
                    CreatedBy = a.userAgency.CreatedBy,
                    AgencyName = collectionAgency?.AgencyName
                }).ToList();
        }

        /// <summary>
        /// Replaces rather than merges: every existing agency link and revenue-office link of
        /// userAgency.UserId is deleted and the supplied ones are added. An empty
        /// userRevenueOffices array leaves the user with no revenue-office links. The array entries
        /// are added as given, without checking their UserId.
        /// </summary>
        public async Task AddOrUpdateUserAgencyWithRevenueOfficesAsync(UserAgency userAgency, UserRevenueOffice[] userRevenueOffices,
            CancellationToken cancellationToken)
        {
            // The old rows are selected by the incoming UserId, not by link id, so any number of
            // earlier agency links for that user are removed before the single new one is added.
            var userAgencies = (await _userAgencyRepository.GetAllAsync(cancellationToken))
                .Where(x => x.UserId == userAgency.UserId)
                .ToList();

            if (userAgencies.Any())
                _userAgencyRepository.DeleteRange(userAgencies);

            await _userAgencyRepository.AddAsync(userAgency, cancellationToken);

            // Revenue-office rows are selected by the same UserId as the agency rows. This runs
            // after the agency add, so both link sets end up reflecting only the new input.
            var userRevenueOfficesToRemove = (from uro in await _userRevenueOfficeRepository.GetAllAsync(cancellationToken )
                                              where uro.UserId == userAgency.UserId
                                              select uro).ToList();

            if (userRevenueOfficesToRemove.Any())
                _userRevenueOfficeRepository.DeleteRange(userRevenueOfficesToRemove);

            foreach (var userRevenueOffice in userRevenueOffices)
                await _userRevenueOfficeRepository.AddAsync(userRevenueOffice, cancellationToken);
        }


        /// <summary>
        /// A plain insert. Unlike the combined method above, it leaves the user's existing agency
        /// links in place.
        /// </summary>
        public async Task AddUserAgencyAsync(UserAgency userAgency,
           CancellationToken cancellationToken)
        {
            await _userAgencyRepository.AddAsync(userAgency, cancellationToken);
        }

        public async Task UpdateUserAgencyAsync(UserAgency userAgency,
            CancellationToken cancellationToken)
        {
            await _userAgencyRepository.UpdateAsync(userAgency, cancellationToken);
        }

        public async Task DeleteUserAgencyAsync(UserAgencyId id,
            CancellationToken cancellationToken)
        {
            await _userAgencyRepository.DeleteAsync(id, cancellationToken);
        }

        public async Task<UserRevenueOfficeDto?> GetUserRevenueOfficeByIdAsync(UserRevenueOfficeId id,
            CancellationToken cancellationToken)
        {
            var userRevenueOffice = await _userRevenueOfficeRepository.GetByIdAsync(id, cancellationToken);
            if (userRevenueOffice == null)
                return null;

            // The filter asks for just this link's code. SingleOrDefaultAsync gives a null name
            // when no office matches and throws if the filter returns more than one office.
            var revenueOffice = await (await _revenueOfficeRepository.GetFilterableAllQAsync(new RevenueOfficeFilter
            {
                RevenueOfficeCodes = [userRevenueOffice.RevenueOfficeCode]
            }))
                .SingleOrDefaultAsync();

            return new UserRevenueOfficeDto
            {
                UserRevenueOfficeId = userRevenueOffice.Id.Value,
                UserId = userRevenueOffice.UserId,
                RevenueOfficeCode = userRevenueOffice.RevenueOfficeCode,
                RevenueOffice = revenueOffice?.RevenueOfficeName,
                CreatedBy = userRevenueOffice.CreatedBy,
                CreatedDate = userRevenueOffice.CreatedDate,
                IsActive = userRevenueOffice.IsActive
            };
        }

        public async Task<IEnumerable<UserRevenueOfficeDto>> GetAllUserRevenueOfficesAsync(CancellationToken cancellationToken)
        {
            var userRevenueOffices = await _userRevenueOfficeRepository.GetAllAsync(cancellationToken);
            // A null or empty result returns an empty sequence early, so no revenue-office query
            // is made.
            if (userRevenueOffices == null || !userRevenueOffices.Any())
                return Enumerable.Empty<UserRevenueOfficeDto>();

            // Collect distinct revenue office codes
            var officeCodes = userRevenueOffices
                .Select(uro => uro.RevenueOfficeCode)
                .Distinct()
                .ToList();

            // The lookup is keyed by the office id as a string, because a link's RevenueOfficeCode
            // holds that string. For example, an office with id 12 gets the key "12", so a link
            // coded "12" picks up its name, while a link coded "012" does not. If the query yields
            // null, the lookup falls back to an empty dictionary, and every name becomes null.
            var revenueOffices = (await _revenueOfficeRepository.GetFilterableAllQAsync(new RevenueOfficeFilter { RevenueOfficeCodes = officeCodes.ToArray() }))?.ToDictionary(ro => ro.Id.Value.ToString(), ro => ro) ?? [];

            // Materialize the projected results
            return userRevenueOffices.Select(userRevenueOffice =>
            {
                // A miss leaves revenueOffice null, and the DTO then carries a null office name
                // instead of being dropped.
                revenueOffices.TryGetValue(userRevenueOffice.RevenueOfficeCode, out var revenueOffice);

                return new UserRevenueOfficeDto
                {
                    UserRevenueOfficeId = userRevenueOffice.Id.Value,
                    UserId = userRevenueOffice.UserId,
                    RevenueOfficeCode = userRevenueOffice.RevenueOfficeCode,
                    RevenueOffice = revenueOffice?.RevenueOfficeName,
                    CreatedBy = userRevenueOffice.CreatedBy,
                    CreatedDate = userRevenueOffice.CreatedDate,
                    IsActive = userRevenueOffice.IsActive
                };
            }).ToList();
        }

        public async Task AddUserRevenueOfficeAsync(UserRevenueOffice userRevenueOffice,
            CancellationToken cancellationToken)
        {
            await _userRevenueOfficeRepository.AddAsync(userRevenueOffice, cancellationToken);
        }

        public async Task UpdateUserRevenueOfficeAsync(UserRevenueOffice userRevenueOffice,
            CancellationToken cancellationToken)
        {
            await _userRevenueOfficeRepository.UpdateAsync(userRevenueOffice, cancellationToken);
        }

        public async Task DeleteUserRevenueOfficeAsync(UserRevenueOfficeId id,
            CancellationToken cancellationToken)
        {
            await _userRevenueOfficeRepository.DeleteAsync(id, cancellationToken);
        }

        public async Task<IEnumerable<UserAgencyDto>> GetUserAgenciesByUserIdAsync(Guid userId,
            CancellationToken cancellationToken)
        {
            // Same left outer join as GetAllUserAgenciesAsync, but limited to one user's links. A
            // link whose code matches no agency still appears, with a null AgencyName.
            var userAgencies = await _userAgencyRepository.GetByUserIdAsync(userId, cancellationToken);

            var collectionAgencies = await _collectionAgencyRepository.GetAllAsync();

            return userAgencies.GroupJoin(collectionAgencies,
                            userAgency => userAgency.AgencyCode,
                            collectionAgency => collectionAgency.AgencyCode,
                            (userAgency, agencyGroup) => new { userAgency, agencyGroup })
                        .SelectMany(a => a.agencyGroup.DefaultIfEmpty(), (a, matchedAgency) => new UserAgencyDto
                        {
                            Id = a.userAgency.Id.Value,
                            UserId = a.userAgency.UserId,
                            AgencyCode = a.userAgency.AgencyCode,
                            CreatedDate = a.userAgency.CreatedDate,
                            IsActive = a.userAgency.IsActive,
                            CreatedBy = a.userAgency.CreatedBy,
                            AgencyName = matchedAgency?.AgencyName
                        })
                        .ToList();
        }

        public async Task<IEnumerable<UserRevenueOfficeDto>> GetUserRevenueOfficesByUserIdAsync(Guid userId,
            CancellationToken cancellationToken)
        {
            var userRevenueOffices = await _userRevenueOfficeRepository.GetByUserIdAsync(userId, cancellationToken);

            // A null or empty result for the user returns an empty sequence without querying
            // offices.
            if (userRevenueOffices == null || !userRevenueOffices.Any())
                return Enumerable.Empty<UserRevenueOfficeDto>();

            // Extract non-empty distinct revenue office codes
            var officeCodes = userRevenueOffices
                .Select(u => u.RevenueOfficeCode)
                .Where(code => !string.IsNullOrWhiteSpace(code))
                .Distinct()
                .ToList();
            
            // Materialize query into dictionary for fast lookup
            var revenueOffices =( await _revenueOfficeRepository.GetFilterableAllQAsync(new RevenueOfficeFilter { RevenueOfficeCodes = officeCodes.ToArray() })).ToList();

            // Maps the string form of each office id to its name, the same code convention used in
            // GetAllUserRevenueOfficesAsync. ToDictionary throws if two offices yield the same
            // key.
            var revenueOfficeLookup = revenueOffices.ToDictionary(
                ro => ro.Id.Value.ToString(),
                ro => ro.RevenueOfficeName);

            // Project user revenue offices with name lookup
            return userRevenueOffices.Select(u => new UserRevenueOfficeDto
            {
                UserRevenueOfficeId = u.Id.Value,
                UserId = u.UserId,
                RevenueOfficeCode = u.RevenueOfficeCode,
                RevenueOffice = revenueOfficeLookup.TryGetValue(u.RevenueOfficeCode, out var name) ? name : null,
                CreatedBy = u.CreatedBy,
                CreatedDate = u.CreatedDate,
                IsActive = u.IsActive
            });
        }

        public async Task<IEnumerable<CollectionAgencyDto>> GetAllCollectionAgenciesAsync(CancellationToken cancellationToken)
        {
            // Copies each collection agency into a DTO field by field, with no filtering. The list
            // is built before returning.
            return (from agency in await _collectionAgencyRepository.GetAllAsync()
                select new CollectionAgencyDto
                {
                    Id = agency.Id.Value, AgencyCode = agency.AgencyCode,
                    AgencyName = agency.AgencyName, MerchantCode = agency.MerchantCode,
                    CreatedBy = agency.CreatedBy, CreatedDate = agency.CreatedDate,
                    IsActive = agency.IsActive
                }).ToList();
        }

        /// <summary>
        /// An empty RevenueOfficeFilter is passed to request offices without restricting them by
        /// code.
        /// </summary>
        public async  Task<IEnumerable<RevenueOfficeDto>> GetAllRevenueOfficesAsync(
            CancellationToken cancellationToken)
        {
            return ( from office in                    
                    await _revenueOfficeRepository.GetFilterableAllQAsync(new RevenueOfficeFilter())
                select new RevenueOfficeDto
                {
                    Id = office.Id.Value, 
                    RevenueOfficeName = office.RevenueOfficeName, 
                    RevenueOfficeAddress = office.RevenueOfficeAddress,
                    RevenueOfficeTelephone = office.RevenueOfficeTelephone,
                    RevenueOfficeEmailAddress = office.RevenueOfficeEmailAddress,
                    MerchantCode = office.MerchantCode,
                    RevenueOfficeCode = office.Id.Value.ToString()
                }).ToList();
        }
    }


}
