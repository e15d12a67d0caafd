using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Users.UserAgencies;

namespace MIS.Application.Users.UserAgencies.UpdateUserAgencyCommand;

/// <summary>
/// Carries the whole assignment, its id included; the bool result reports success.
/// </summary>
public sealed record UpdateUserAgencyCommand(UserAgency UserAgency) : ICommand<bool>;
