/*
 * Wraps a UserRevenueOffice domain object in a sealed record command whose declared result type is
 * bool.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Users.UserRevenueOffice;

namespace MIS.Application.Users.UserAgencies.AddUserRevenueOfficeCommand;

public sealed record AddUserRevenueOfficeCommand(UserRevenueOffice UserRevenueOffice) : ICommand<bool>;
