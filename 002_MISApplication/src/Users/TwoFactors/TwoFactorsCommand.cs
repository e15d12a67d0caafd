/*
 * Pairs an email with a second-factor token; the command's result is an AuthenticationResponse.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.LogInUser;

namespace MIS.Application.Users.TwoFactors;

public sealed record TwoFactorsCommand(
    string Email,
    string Token) : ICommand<AuthenticationResponse>;
