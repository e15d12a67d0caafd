/*
 * Lists user role assignments as UserRoleResponse items and returns them in a success result with
 * a message. Entries with no loaded role, or whose role name is in UserRoleUtility.ExcludedRoles,
 * are dropped.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.LogInUser;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;

namespace MIS.Application.UserRoles.GetAllUserRoles;

internal sealed class GetAllUserRolesQueryHandler : IQueryHandler<GetAllUserRolesQuery, IEnumerable<UserRoleResponse>>
{
    private readonly IUserRoleRepository _userRoleRepository;

    public GetAllUserRolesQueryHandler(IUserRoleRepository userRoleRepository)
    {
        _userRoleRepository = userRoleRepository;
    }

    public async Task<Result<IEnumerable<UserRoleResponse>>> Handle(GetAllUserRolesQuery request, CancellationToken cancellationToken)
    {
        try
        {
            var userRoles = _userRoleRepository.GetUserRoles()
                .Where(r => r.Role != null && !UserRoleUtility.ExcludedRoles.Contains(r.Role.Name))
                .Select(r => new UserRoleResponse
                {
                    UserRoleId = r.Id.Value,
                    UserId = r.UserId.Value,
                    RoleId = r.RoleId.Value,
                    RoleName = r.Role.Name,
                    RoleDescription = r.Role.Description,
                    AssignedAt = r.CreatedOn,
                    UserName = r.User?.Username,
                    UserEmail = r.User?.Email.Value
                });

            // Where and Select are deferred, so filtering and mapping run when the caller
            // enumerates the result, not inside this try.
            var response = Result.Success(userRoles);
            response.SetMessage("The user roles were successfully retrieved");
            return response;
        }
        catch (Exception ex)
        {
            return Result.Failure<IEnumerable<UserRoleResponse>>(new Error("GetAllUserRoles.Failed", ex.Message));
        }
    }
}
