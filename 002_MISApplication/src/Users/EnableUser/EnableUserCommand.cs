/*
 * Command carrying the identifier of a user to enable, returning a bool.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;

namespace MIS.Application.Users.EnableUser;

public sealed record EnableUserCommand(string UserId) : ICommand<bool>;
