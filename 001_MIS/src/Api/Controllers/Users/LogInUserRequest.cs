/*
 * Immutable record bundling an email, a password and the IsPersistent boolean flag.
 */
namespace MIS.Api.Controllers.Users
{
    public sealed record LogInUserRequest(string Email, string Password, bool IsPersistent);
}
