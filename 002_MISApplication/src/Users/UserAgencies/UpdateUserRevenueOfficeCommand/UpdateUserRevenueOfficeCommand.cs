using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Users.UserRevenueOffice;

namespace MIS.Application.Users.UserAgencies.UpdateUserRevenueOfficeCommand;

/// <summary>
/// Carries the whole assignment, its id included; the bool result reports success.
/// </summary>
public sealed record UpdateUserRevenueOfficeCommand(UserRevenueOffice UserRevenueOffice) : ICommand<bool>;
