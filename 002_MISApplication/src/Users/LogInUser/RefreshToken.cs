namespace MIS.Application.Users.LogInUser;

/// <summary>
/// A token handed to the client (an access token, or a refresh token) with its expiry.
/// </summary>
public sealed class RefreshToken
{
    public string Token { get; set; } = string.Empty;

    public DateTime Expires { get; set; }
}
