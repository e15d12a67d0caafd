using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.LogInUser;

namespace MIS.Application.Roles.AddRole;

/// <summary>
/// Creates a role from the fields of CreateRoleRequest; the store assigns the id.
/// </summary>
public sealed record CreateRoleCommand(
    string Name,
    string Description,
    bool IsAutoAssigned) : ICommand<RoleResponse>;
