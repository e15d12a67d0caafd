/*
 * Carries the typed id of the single user role to delete.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;

namespace MIS.Application.UserRoles.DeleteUserRole;

public sealed record DeleteUserRoleCommand(UserRoleId UserRoleId): ICommand;
