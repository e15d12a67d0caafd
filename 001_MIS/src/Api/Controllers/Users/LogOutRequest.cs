/*
 * Immutable record carrying only an email string, with value-based equality.
 */
namespace MIS.Api.Controllers.Users
{
    public sealed record LogOutRequest(string Email);
}
