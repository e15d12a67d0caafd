using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;

namespace MIS.Application.UserRoles.AddUserRole;

/// <summary>
/// Ids arrive raw (a Guid user id, an int role id) and are wrapped in typed ids by the handler.
/// </summary>
public sealed record AddUserRoleCommand(Guid UserId, int RoleId): ICommand<UserRole>;
