using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.LogInUser;

namespace MIS.Application.UserRoles.GetUserRoles;

/// <summary>
/// Lists one user's role assignments; UserId is the user's Guid as text.
/// </summary>
public sealed record GetUserRolesQuery(string UserId) : IQuery<IEnumerable<UserRoleResponse>>;
