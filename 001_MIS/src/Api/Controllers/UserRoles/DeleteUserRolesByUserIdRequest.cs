using MIS.Domain.Users;

namespace MIS.Api.Controllers.UserRoles;

/// <summary>
/// The user whose assignments are all removed, by typed id: { "userId": { "value": "..." } }.
/// </summary>
public sealed record DeleteUserRolesByUserIdRequest(UserId UserId);
