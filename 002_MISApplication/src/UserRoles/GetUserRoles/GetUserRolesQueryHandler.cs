/*
 * Takes a user ID string and returns that user's role assignments as response objects wrapped in a
 * Result. The ID is parsed as a Guid first, and a malformed ID returns an InvalidUserId failure
 * without calling the repository. Assignments whose Role is missing, or whose role name is in
 * UserRoleUtility.ExcludedRoles, are dropped. Any exception thrown while the result is built
 * becomes a GetUserRoles.Failed failure that carries the exception message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.LogInUser;

namespace MIS.Application.UserRoles.GetUserRoles
{
    internal sealed class GetUserRolesQueryHandler
        : IQueryHandler<GetUserRolesQuery, IEnumerable<UserRoleResponse>>
    {
        private readonly IUserRoleRepository _userRoles;

        public GetUserRolesQueryHandler(IUserRoleRepository userRoles)
        {
            _userRoles = userRoles;
        }

        public Task<Result<IEnumerable<UserRoleResponse>>> Handle(
            GetUserRolesQuery request,
            CancellationToken cancellationToken)
        {
            try
            {
                // For example, "abc" fails TryParse and the failure is returned at once, while a
                // well-formed Guid string goes on to the repository lookup.
                if (!Guid.TryParse(request.UserId, out var userGuid))
                    return Task.FromResult(Result.Failure<IEnumerable<UserRoleResponse>>(
                        new Error("InvalidUserId", "Invalid user ID format.")));

                // The Role null check must stay ahead of the excluded-name check, because RoleName
                // and RoleDescription below read r.Role directly. UserName and UserEmail use ?. on
                // User, so a missing User gives null there.
                var result = Result.Success(_userRoles.GetUserRoles(userGuid)
            .Where(r => r.Role != null &&
                        !UserRoleUtility.ExcludedRoles.Contains(r.Role.Name))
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
            }));

                result.SetMessage("The user role were successfully retrieved");
                return Task.FromResult(result);
            }
            catch (Exception ex)
            {
                return Task.FromResult(Result.Failure<IEnumerable<UserRoleResponse>>(
                    new Error("GetUserRoles.Failed", ex.Message)));
            }


        }
    }
}
