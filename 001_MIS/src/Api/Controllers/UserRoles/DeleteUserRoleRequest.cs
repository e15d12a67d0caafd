using MIS.Domain.Users;

namespace MIS.Api.Controllers.UserRoles;

/// <summary>
/// The assignment to remove, by its typed id: { "userRoleId": { "value": 5 } }.
/// </summary>
public sealed record DeleteUserRoleRequest(UserRoleId UserRoleId);
