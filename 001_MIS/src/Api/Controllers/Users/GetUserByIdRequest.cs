/*
 * Immutable positional record with one user identifier string and value-based equality.
 */
namespace MIS.Api.Controllers.Users
{
    public sealed record GetUserByIdRequest(string UserId);
}
