namespace MIS.Api.Controllers.UserRoles;

/// <summary>
/// Gives the role RoleId to the user UserId.
/// </summary>
public sealed record AssignUserRoleRequest(Guid UserId, int RoleId);
