/*
 * Immutable record carrying a single email string, compared by value like other records.
 */
namespace MIS.Api.Controllers.Users
{
    public sealed record GetUserByNameRequest(string Email);
}
