/*
 * Names the user to delete by string id, and the result is a bool.
 */
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.Users.DeleteUser;

public sealed record DeleteUserCommand(string UserId) : ICommand<bool>;
