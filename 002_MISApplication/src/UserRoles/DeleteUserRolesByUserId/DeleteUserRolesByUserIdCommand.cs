/*
 * Carries the typed id of the user whose role assignments are deleted.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;

namespace MIS.Application.UserRoles.DeleteUserRolesByUserId;

public sealed record DeleteUserRolesByUserIdCommand(UserId UserId): ICommand;
