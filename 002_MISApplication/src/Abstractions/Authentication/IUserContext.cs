using MIS.Domain.Users;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIS.Application.Abstractions.Authentication;

/// <summary>
/// Exposes the signed-in user and the agency and location codes that scope what they may see.
/// </summary>
public interface IUserContext
{
    Guid UserId { get; }
    /// <summary>
    /// Nullable because a request may carry no identity.
    /// </summary>
    string? IdentityId { get; }
    Task SignOutAsync(User user);

    IEnumerable<RoleId> GetUserRoles();
    /// <summary>
    /// These arrays feed the agencyCodes and agencyLocations filters taken by the reporting
    /// services.
    /// </summary>
    string[] UserLocationCodes();
    string[] UserAgencyCodes();

    /// <summary>
    /// A signed-in user holding a role reads every record within their agency and location
    /// scope; others see only the records of their own agents.
    /// </summary>
    bool CanReadAllRecord() => UserId != Guid.Empty && GetUserRoles().Any();

    /// <summary>
    /// The revenue office of a user mapped to exactly one office, else null.
    /// </summary>
    string? RevenueOfficialCode => UserLocationCodes() is [var code] ? code : null;

    /// <summary>
    /// MIS staff accounts carry no taxpayer UTIN.
    /// </summary>
    string? Utin => null;

}
