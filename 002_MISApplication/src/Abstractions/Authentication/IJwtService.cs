/*
 * Declares how JSON Web Tokens are issued: access tokens from credentials or from an email alone,
 * a signed token from claims, and a refresh token tied to an IP address.
 */
using Microsoft.IdentityModel.Tokens;
using MIS.Application.Users.LogInUser;
using MIS.Domain.Abstractions;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;

namespace MIS.Application.Abstractions.Authentication;

public interface IJwtService
{
    /// <summary>
    /// This overload also takes a user id and returns a RefreshToken, unlike the email-only
    /// overload.
    /// </summary>
    Task<Result<RefreshToken>> GetAccessTokensAsync(string email, string password, string userId,
        CancellationToken cancellationToken = default);
    Task<Result<string>> GetAccessTokensAsync(string email, CancellationToken cancellationToken = default);
    Result<JwtSecurityToken> GetAccessToken(List<Claim> claims, SigningCredentials signingCredentials);
    Result<RefreshToken> GetRefreshToken(string iPAddress);
}
