/*
 * Declares the storage contract for UserAgency records: asynchronous lookups by user id, by
 * UserAgencyId or all, plus add, update and delete.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MIS.Domain.Users.UserAgencies;

public interface IUserAgencyRepository
{
 Task<IEnumerable<UserAgency>> GetByUserIdAsync(Guid userId, CancellationToken cancellationToken);
 Task<UserAgency> GetByIdAsync(UserAgencyId id, CancellationToken cancellationToken);
 Task<IEnumerable<UserAgency>> GetAllAsync(CancellationToken cancellationToken);
 Task AddAsync(UserAgency userAgency, CancellationToken cancellationToken);
 Task UpdateAsync(UserAgency userAgency, CancellationToken cancellationToken);
 Task DeleteAsync(UserAgencyId id, CancellationToken cancellationToken);
 /// <summary>
 /// The only synchronous member here and the one without a cancellation token; it takes the
 /// entities themselves rather than ids.
 /// </summary>
 void DeleteRange(List<UserAgency> userAgencies);
}
