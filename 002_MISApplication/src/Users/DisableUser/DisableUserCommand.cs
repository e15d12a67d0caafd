/*
 * Command carrying the identifier of a user to disable, returning a bool.
 */
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.Users.DisableUser;

public sealed record DisableUserCommand(string UserId) : ICommand<bool>;
