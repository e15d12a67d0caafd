namespace MIS.Api.Controllers.Users;

/// <summary>
/// Defines UpdateUserRequest class
/// </summary>
public sealed record UpdateUserRequest(
    string UserIdentity,
    string FirstName,
    string LastName,
    string Email,
    string phoneNumber,
    bool TwoFactorRequired,
    bool SuppressNotification);
