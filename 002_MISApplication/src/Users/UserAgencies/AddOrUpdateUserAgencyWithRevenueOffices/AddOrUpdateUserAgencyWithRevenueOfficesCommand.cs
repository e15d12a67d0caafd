/*
 * Bundles one user agency with an array of revenue offices that may be null; the command's result
 * is a bool.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Users.UserAgencies;
using MIS.Domain.Users.UserRevenueOffice;

namespace MIS.Application.Users.UserAgencies.AddOrUpdateUserAgencyWithRevenueOffices;

public sealed record AddOrUpdateUserAgencyWithRevenueOfficesCommand(
    UserAgency UserAgency,
    UserRevenueOffice[]? UserRevenueOffices)
    : ICommand<bool>;
