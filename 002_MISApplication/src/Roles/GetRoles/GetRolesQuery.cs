/*
 * A query with no parameters that asks for all roles, answered as an enumerable of RoleResponse.
 */
using MediatR;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Caching;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.LogInUser;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;

namespace MIS.Application.Roles.GetRoles;

public sealed record GetRolesQuery : IQuery<IEnumerable<RoleResponse>>;
