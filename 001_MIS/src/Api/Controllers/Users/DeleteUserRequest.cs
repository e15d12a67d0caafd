/*
 * Immutable positional record carrying one user identifier string, with value-based equality.
 */
namespace MIS.Api.Controllers.Users
{
    public sealed record DeleteUserRequest(string UserId);
}
