/*
 * Exposes the current user's ids, roles, location and agency codes, revenue official code and
 * Utin, and signs a given user out.
 */
using MIS.Domain.Users;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIS.Application.Abstractions.Authentication;

public interface IUserContext
{
    Guid UserId { get; }
    string? IdentityId { get; }
    Task SignOutAsync(User user);

    IEnumerable<RoleId> GetUserRoles();
    string[] UserLocationCodes();
    string[] UserAgencyCodes();

    /// <summary>
    /// The members WithholdingReturnRepository scopes its reads by.
    /// </summary>
    bool CanReadAllRecord();
    string? RevenueOfficialCode { get; }
    string? Utin { get; }

}
