using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.UserAgencies.DTO;
using MIS.Domain.Abstractions;
using MIS.Domain.Users.UserRevenueOffice;

namespace MIS.Application.Users.UserAgencies.GetUserRevenueOfficeByIdQuery;

/// <summary>
/// Defines the query used to retrieve a user revenue office by its unique identifier.
/// </summary>
/// <remarks>This query wraps a specific UserRevenueOfficeId and is typically executed by a mediator pattern
/// implementation to fetch user revenue office details. The query implements value equality based on the UserRevenueOfficeId,
/// and is immutable after construction.</remarks>
/// <param name="Id">The unique identifier of the user revenue office to retrieve.</param>
public sealed record GetUserRevenueOfficeByIdQuery(UserRevenueOfficeId Id) : IQuery<UserRevenueOfficeDto>;
