/*
 * Sealed record carrying a user identifier as a string, compared by value.
 */
namespace MIS.Api.Controllers.Roles;

public sealed record GetUserRoleRequest(string UserId);
