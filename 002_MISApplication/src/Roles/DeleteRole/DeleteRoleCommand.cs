using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.Roles.DeleteRole;

/// <summary>
/// Deletes the role with this id; its handler answers true once the removal is saved.
/// </summary>
public sealed record DeleteRoleCommand(int RoleId) : IQuery<bool>;
