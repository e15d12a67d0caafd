using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using MIS.Application.Abstractions.Authentication;
using MIS.Domain.Users;
using MIS.Domain.Users.UserAgencies;
using MIS.Infrastructure.Contexts;
using UserRevenueOfficeEntity = MIS.Domain.Users.UserRevenueOffice.UserRevenueOffice;

namespace MIS.Infrastructure.Authentication;

/// <summary>
/// The signed-in user of the current request, read from the bearer token's claims. A request
/// without a token has an empty user id and no codes.
/// </summary>
internal sealed class UserContext : IUserContext
{
    private readonly IHttpContextAccessor _httpContextAccessor;
    private readonly ApplicationDbContext _dbContext;
    private readonly SignInManager<IdentityUser> _signInManager;

    public UserContext(IHttpContextAccessor httpContextAccessor, ApplicationDbContext dbContext,
        SignInManager<IdentityUser> signInManager)
    {
        _httpContextAccessor = httpContextAccessor;
        _dbContext = dbContext;
        _signInManager = signInManager;
    }

    private ClaimsPrincipal? Principal => _httpContextAccessor.HttpContext?.User;

    public Guid UserId =>
        Guid.TryParse(Principal?.FindFirstValue(ClaimTypes.NameIdentifier), out Guid userId) ? userId : Guid.Empty;

    public string? IdentityId => Principal?.FindFirstValue(JwtService.IdentityIdClaim);

    public async Task SignOutAsync(User user)
    {
        user.IsAuthenticated = false;
        await _signInManager.SignOutAsync();
    }

    public IEnumerable<RoleId> GetUserRoles()
    {
        var userId = new UserId(UserId);
        return _dbContext.Set<UserRole>()
            .Where(userRole => userRole.UserId == userId)
            .Select(userRole => userRole.RoleId)
            .ToList();
    }

    /// <summary>
    /// The revenue-office codes mapped to the user.
    /// </summary>
    public string[] UserLocationCodes()
    {
        if (UserId == Guid.Empty)
        {
            return [];
        }
        return _dbContext.Set<UserRevenueOfficeEntity>().AsNoTracking()
            .Where(office => office.UserId == UserId)
            .Select(office => office.RevenueOfficeCode)
            .ToArray();
    }

    /// <summary>
    /// The collection-agency codes mapped to the user.
    /// </summary>
    public string[] UserAgencyCodes()
    {
        if (UserId == Guid.Empty)
        {
            return [];
        }
        return _dbContext.Set<UserAgency>().AsNoTracking()
            .Where(agency => agency.UserId == UserId)
            .Select(agency => agency.AgencyCode)
            .ToArray();
    }

    /// <summary>
    /// A signed-in user holding a role reads every record within their agency and location
    /// scope; others see only the records of their own agents.
    /// </summary>
    public bool CanReadAllRecord() => UserId != Guid.Empty && GetUserRoles().Any();

    /// <summary>
    /// The revenue office of a user mapped to exactly one office, else null.
    /// </summary>
    public string? RevenueOfficialCode => UserLocationCodes() is [var code] ? code : null;

    /// <summary>
    /// MIS staff accounts carry no taxpayer UTIN.
    /// </summary>
    public string? Utin => null;
}
