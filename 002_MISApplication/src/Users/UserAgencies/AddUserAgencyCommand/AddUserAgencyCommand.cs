/*
 * Wraps a UserAgency domain object in a sealed record command whose declared result type is bool.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Users.UserAgencies;

namespace MIS.Application.Users.UserAgencies.AddUserAgencyCommand;

public sealed record AddUserAgencyCommand(UserAgency UserAgency) : ICommand<bool>;
