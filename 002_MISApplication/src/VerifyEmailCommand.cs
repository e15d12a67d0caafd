/*
 * Defines a command record carrying an email and token, answered with a UserResponse.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.LogInUser;

public sealed record VerifyEmailCommand(string Email, string Token) : ICommand<UserResponse>;
