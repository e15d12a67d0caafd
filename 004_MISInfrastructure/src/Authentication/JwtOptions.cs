namespace MIS.Infrastructure.Authentication;

/// <summary>
/// The "Jwt" settings section: who issues the tokens, who they are for, the signing key and the
/// access-token lifetime.
/// </summary>
public sealed class JwtOptions
{
    public string Issuer { get; set; } = string.Empty;

    public string Audience { get; set; } = string.Empty;

    public string Key { get; set; } = string.Empty;

    public int ExpiryInMinutes { get; set; }
}
