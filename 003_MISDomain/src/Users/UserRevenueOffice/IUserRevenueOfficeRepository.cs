/*
 * Declares the storage contract for UserRevenueOffice records: asynchronous reads by user, by
 * UserRevenueOfficeId or all, plus add, update and single or batch delete.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MIS.Domain.Users.UserRevenueOffice;

public interface IUserRevenueOfficeRepository
{
 /// <summary>
 /// The return type is a sequence, so a user can be linked to more than one revenue office.
 /// </summary>
 Task<IEnumerable<UserRevenueOffice>> GetByUserIdAsync(Guid UserId, CancellationToken cancellationToken);
 Task<UserRevenueOffice> GetByIdAsync(UserRevenueOfficeId id, CancellationToken cancellationToken);
 Task<IEnumerable<UserRevenueOffice>> GetAllAsync(CancellationToken cancellationToken);
 Task AddAsync(UserRevenueOffice userRevenueOffice, CancellationToken cancellationToken);
 Task UpdateAsync(UserRevenueOffice userRevenueOffice, CancellationToken cancellationToken);
 Task DeleteAsync(UserRevenueOfficeId id, CancellationToken cancellationToken);
 /// <summary>
 /// Synchronous and without a token, unlike the other members; it takes the entities rather than
 /// ids.
 /// </summary>
 void DeleteRange(List<UserRevenueOffice> userRevenueOffices);
}
