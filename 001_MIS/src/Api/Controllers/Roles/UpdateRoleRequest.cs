namespace MIS.Api.Controllers.Roles;

/// <summary>
/// The role's id with every field it keeps; unchanged values are sent again.
/// </summary>
public sealed record UpdateRoleRequest(int RoleId, string Name, string Description, bool IsAutoAssigned);
