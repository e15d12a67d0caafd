/*
 * Carries the email of the user to log out; the result is MediatR's Unit, meaning no value.
 */
using MIS.Application.Abstractions.Messaging;
using MediatR;

namespace MIS.Application.Users.LogOut;

public sealed record LogOutCommand(string Email) : ICommand<Unit>;
