/*
 * Carries replacement profile values for the user named by UserIdentity; names and email arrive as
 * domain types, and the result is a UserResponse.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.LogInUser;
using MIS.Domain.Users;

namespace MIS.Application.Users.UpdateUser;

public sealed record UpdateUserCommand(
    string UserIdentity,
    FirstName FirstName,
    LastName LastName,
    Email Email,
    string phoneNumber,
    bool TwoFactorRequired,
    bool SuppressNotification) : ICommand<UserResponse>;
