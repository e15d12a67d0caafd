using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.UserAgencies.DTO;

namespace MIS.Application.Users.UserAgencies.GetUserAgencyByUserIdQuery;

/// <summary>
/// Represents a query to retrieve the agencies associated with a specific user by their unique identifier.
/// </summary>
/// <remarks>Use this query to obtain a collection of user agency details for a given user. The query returns an
/// IEnumerable of UserAgencyDto objects, each representing an agency linked to the user.
/// </remarks>
/// <param name="UserId">The unique identifier of the user whose agencies are to be retrieved.</param>
public sealed record GetUserAgencyByUserIdQuery(Guid UserId) : IQuery<IEnumerable<UserAgencyDto>>;
