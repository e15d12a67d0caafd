/*
 * Identifies a user agency solely by its UserAgencyId, carried in a command whose result type is
 * bool.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Users.UserAgencies;

namespace MIS.Application.Users.UserAgencies.DeleteUserAgencyCommand;

public sealed record DeleteUserAgencyCommand(UserAgencyId Id) : ICommand<bool>;
