namespace MIS.Api.Controllers.Users;

/// <summary>
/// Request model for retrieving all users
/// </summary>
public sealed record GetAllUsersRequest
{
};
