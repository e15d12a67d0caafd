using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.UserAgencies.DTO;

namespace MIS.Application.Users.UserAgencies.GetUserRevenueOfficeByUserIdQuery;

/// <summary>
/// Asks for the revenue offices mapped to one user.
/// </summary>
/// <param name="UserId">The unique identifier of the user whose revenue offices are to be retrieved.</param>
public sealed record GetUserRevenueOfficeByUserIdQuery(Guid UserId) : IQuery<IEnumerable<UserRevenueOfficeDto>>;
