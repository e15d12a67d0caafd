/*
 * Command carrying a role id plus its new name, description and auto-assign flag, answered with a
 * RoleResponse.
 */
using MediatR;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.LogInUser;
using MIS.Domain.Abstractions;

namespace MIS.Application.Roles.UpdateRole;

public sealed record UpdateRoleCommand(
    int RoleId,
    string Name,
    string Description,
    bool IsAutoAssigned) : ICommand<RoleResponse>;
