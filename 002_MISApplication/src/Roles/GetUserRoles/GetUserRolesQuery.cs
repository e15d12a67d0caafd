/*
 * Asks for the roles of the user with the given string id, answered as a sequence of RoleResponse.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.LogInUser;

namespace MIS.Application.Roles.GetUserRoles;

public sealed record GetUserRolesQuery(string UserId) : IQuery<IEnumerable<RoleResponse>>;
