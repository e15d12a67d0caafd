/*
 * Sealed immutable record holding one integer role identifier, with value-based equality.
 */
namespace MIS.Api.Controllers.Roles;

public sealed record DeleteRoleRequest(int RoleId);
