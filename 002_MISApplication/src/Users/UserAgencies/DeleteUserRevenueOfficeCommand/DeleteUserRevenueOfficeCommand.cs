/*
 * Identifies a user revenue office solely by its UserRevenueOfficeId, carried in a command whose
 * result type is bool.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Users.UserRevenueOffice;

namespace MIS.Application.Users.UserAgencies.DeleteUserRevenueOfficeCommand;

public sealed record DeleteUserRevenueOfficeCommand(UserRevenueOfficeId Id) : ICommand<bool>;
