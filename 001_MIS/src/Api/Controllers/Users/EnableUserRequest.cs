/*
 * Immutable record holding a single user identifier string; two instances with equal identifiers
 * compare equal.
 */
namespace MIS.Api.Controllers.Users
{
    public sealed record EnableUserRequest(string UserId);
}
