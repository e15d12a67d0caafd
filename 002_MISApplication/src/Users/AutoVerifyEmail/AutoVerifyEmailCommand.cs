/*
 * Names the user by string id, and the result is a bool.
 */
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.Users.AutoVerifyEmail;

public sealed record AutoVerifyEmailCommand(string UserId) : ICommand<bool>;
