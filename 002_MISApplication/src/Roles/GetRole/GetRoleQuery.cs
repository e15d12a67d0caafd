/*
 * Asks for one role by its integer id, answered with a RoleResponse.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.LogInUser;

namespace MIS.Application.Roles.GetRole;

public sealed record GetRoleQuery(int RoleId) : IQuery<RoleResponse>;
