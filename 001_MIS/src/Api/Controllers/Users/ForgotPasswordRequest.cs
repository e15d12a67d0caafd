/*
 * Immutable record pairing an email address string with a reset-password URL string.
 */
namespace MIS.Api.Controllers.Users
{
    public sealed record ForgotPasswordRequest(string Email, string UserResetPasswordUrl);
}
