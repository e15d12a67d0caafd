using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;

namespace MIS.Application.UserRoles.AddUserRole;

/// <summary>
/// Ids arrive as raw Guids and are wrapped in typed ids by the handler.
/// </summary>
public sealed record AddUserRoleCommand(Guid UserId, Guid RoleId): ICommand<UserRole>;
