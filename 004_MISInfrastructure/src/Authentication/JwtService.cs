/*
 * Builds signed JWT access tokens and random refresh tokens. Both GetAccessTokensAsync overloads
 * find the Identity user by e-mail as user name and assemble claims through BuildClaims, which
 * adds the user's role names. The token is signed with HMAC-SHA256, using a key made from the
 * UTF-8 bytes of the configured Jwt key. Access tokens last ExpiryInMinutes and refresh tokens
 * last seven days. A missing user comes back as a Result failure carrying UserNotFound, not as an
 * exception.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Users.LogInUser;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;

namespace MIS.Infrastructure.Authentication;

/// <summary>
/// Issues HMAC-SHA256 access tokens carrying the user's id, Identity id, e-mail and role names.
/// </summary>
internal sealed class JwtService : IJwtService
{
    /// <summary>
    /// Claim holding the ASP.NET Identity id of the user; the user id itself is the name identifier.
    /// </summary>
    internal const string IdentityIdClaim = "identity_id";

    private static readonly Error UserNotFound = new("Jwt.GetAccessTokens", "User does not exist");

    private readonly JwtOptions _options;
    private readonly IUserRepository _users;
    private readonly IUserRoleRepository _userRoles;
    private readonly UserManager<IdentityUser> _identityUserManager;

    public JwtService(IOptions<JwtOptions> options, IUserRepository users, IUserRoleRepository userRoles,
        UserManager<IdentityUser> identityUserManager)
    {
        _options = options.Value;
        _users = users;
        _userRoles = userRoles;
        _identityUserManager = identityUserManager;
    }

    public async Task<Result<RefreshToken>> GetAccessTokensAsync(string email, string password, string userId,
        CancellationToken cancellationToken = default)
    {
        var identityUser = await _identityUserManager.FindByNameAsync(email);
        // The caller's userId string supplies the name-identifier claim, so an unparsable id fails
        // the same way as an unknown e-mail.
        if (identityUser is null || !Guid.TryParse(userId, out Guid id))
        {
            return Result.Failure<RefreshToken>(UserNotFound);
        }

        // The expiry is computed once so the signed token and the returned Expires agree exactly.
        var expires = DateTime.UtcNow.AddMinutes(_options.ExpiryInMinutes);
        var token = GetAccessToken(BuildClaims(id, identityUser), SigningCredentials(), expires);
        return new RefreshToken
        {
            Token = new JwtSecurityTokenHandler().WriteToken(token),
            Expires = expires
        };
    }

    public async Task<Result<string>> GetAccessTokensAsync(string email, CancellationToken cancellationToken = default)
    {
        var identityUser = await _identityUserManager.FindByNameAsync(email);
        // Here the id comes from the domain user found by e-mail, so both the Identity store and
        // Users must know that address.
        var user = _users.GetUser(email);
        if (identityUser is null || user is null)
        {
            return Result.Failure<string>(UserNotFound);
        }

        var token = GetAccessToken(BuildClaims(user.Id.Value, identityUser), SigningCredentials(),
            DateTime.UtcNow.AddMinutes(_options.ExpiryInMinutes));
        return new JwtSecurityTokenHandler().WriteToken(token);
    }

    public Result<JwtSecurityToken> GetAccessToken(List<Claim> claims, SigningCredentials signingCredentials) =>
        GetAccessToken(claims, signingCredentials, DateTime.UtcNow.AddMinutes(_options.ExpiryInMinutes));

    /// <summary>
    /// The token is 64 random bytes in Base64, which gives 88 characters: 22 groups of 4, with
    /// padding.
    /// </summary>
    public Result<RefreshToken> GetRefreshToken(string iPAddress) =>
        new RefreshToken
        {
            Token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(64)),
            Expires = DateTime.UtcNow.AddDays(7)
        };

    /// <summary>
    /// Not-before is set to now, so the token is valid from the moment it is issued until expires.
    /// </summary>
    private JwtSecurityToken GetAccessToken(List<Claim> claims, SigningCredentials signingCredentials, DateTime expires) =>
        new(_options.Issuer, _options.Audience, claims, DateTime.UtcNow, expires, signingCredentials);

    private List<Claim> BuildClaims(Guid userId, IdentityUser identityUser)
    {
        var claims = new List<Claim>
        {
            new(ClaimTypes.NameIdentifier, userId.ToString()),
            new(ClaimTypes.Name, identityUser.UserName ?? string.Empty),
            new(ClaimTypes.Email, identityUser.Email ?? string.Empty),
            new(IdentityIdClaim, identityUser.Id),
        };
        // Rows with no Role attached are skipped, so they add no role claim.
        var roleNames = _userRoles.GetUserRoles(userId)
            .Where(userRole => userRole.Role is not null)
            .Select(userRole => userRole.Role.Name)
            .ToList();
        // A super user also holds the roles AuthenticationService.GetUserRoles gives it.
        if (roleNames.Contains("Super User"))
        {
            roleNames.AddRange(["Super Admin", "Registered Users"]);
        }
        // Distinct drops repeats. For example, a user holding both Super User and Registered Users
        // gets one Registered Users claim.
        claims.AddRange(roleNames.Distinct().Select(name => new Claim(ClaimTypes.Role, name)));
        return claims;
    }

    private SigningCredentials SigningCredentials() =>
        new(SigningKey(_options.Key), SecurityAlgorithms.HmacSha256);

    /// <summary>
    /// The key is as long as the UTF-8 bytes of the setting; for example, 32 ASCII characters give
    /// a 256-bit key.
    /// </summary>
    internal static SymmetricSecurityKey SigningKey(string key) => new(Encoding.UTF8.GetBytes(key));
}
