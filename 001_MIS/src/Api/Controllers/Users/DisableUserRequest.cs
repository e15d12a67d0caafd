/*
 * Immutable record whose only member is a user identifier string, compared by value.
 */
namespace MIS.Api.Controllers.Users
{
    public sealed record DisableUserRequest(string UserId);
}
