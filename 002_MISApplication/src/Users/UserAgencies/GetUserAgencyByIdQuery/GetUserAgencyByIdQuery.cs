using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.UserAgencies.DTO;
using MIS.Domain.Users.UserAgencies;

namespace MIS.Application.Users.UserAgencies.GetUserAgencyByIdQuery;

/// <summary>
/// Defines a query to retrieve user agency information by a unique agency identifier.
/// </summary>
/// <param name="Id">The unique identifier of the user agency to retrieve.</param>
public sealed record GetUserAgencyByIdQuery(UserAgencyId Id) : IQuery<UserAgencyDto>;
