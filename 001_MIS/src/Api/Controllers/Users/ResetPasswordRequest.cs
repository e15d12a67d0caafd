/*
 * Immutable record holding the email, password and token for a password reset.
 */
namespace MIS.Api.Controllers.Users;

public sealed record ResetPasswordRequest(string Email, string Password, string Token);
