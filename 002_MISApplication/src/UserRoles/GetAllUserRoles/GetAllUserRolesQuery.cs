/*
 * Carries no parameters, and the handler decides which user roles are returned.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.LogInUser;

namespace MIS.Application.UserRoles.GetAllUserRoles;

public sealed record GetAllUserRolesQuery : IQuery<IEnumerable<UserRoleResponse>>;
