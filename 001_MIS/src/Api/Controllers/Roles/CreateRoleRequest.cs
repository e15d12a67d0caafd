/*
 * Sealed immutable record carrying a role's name, description and auto-assignment flag, with value
 * equality.
 */
namespace MIS.Api.Controllers.Roles;

public sealed record CreateRoleRequest(string Name, string Description, bool IsAutoAssigned);
