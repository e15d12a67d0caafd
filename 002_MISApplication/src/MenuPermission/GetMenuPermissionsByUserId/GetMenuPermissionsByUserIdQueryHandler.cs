/*
 * Returns the menu permissions assigned to one user, mapped to MenuPermissionResponse objects the
 * same way as the role-based query. The user ID arrives as a string and must parse as a Guid
 * before the repository is queried. A bad ID and a user with no permissions both yield the same
 * "User does not exist" failure, and exceptions become failures carrying their message.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Menu;
using MIS.Domain.Users;

namespace MIS.Application.MenuPermission.GetMenuPermissionsByUserId;

/// <summary>
/// Handles the GetMenuPermissionsByUserIdQuery request.
/// </summary>
internal sealed class GetMenuPermissionsByUserIdQueryHandler
    : IQueryHandler<GetMenuPermissionsByUserIdQuery, IEnumerable<MenuPermissionResponse>>
{
    private readonly IMenuPermissionRepository _repository;
    public GetMenuPermissionsByUserIdQueryHandler(IMenuPermissionRepository repository)
    {
        _repository = repository;
    }

    public async Task<Result<IEnumerable<MenuPermissionResponse>>> Handle(GetMenuPermissionsByUserIdQuery query, CancellationToken cancellationToken)
    {
        try
        {
            // A value such as "abc" fails to parse and goes straight to the else branch without
            // touching the repository.
            if (Guid.TryParse(query.UserID, out var userID))
            {
                var menuPermissions = await _repository.GetByUserIdAsync(new UserId(userID));
                // Unlike the role query, an empty permission set is reported here as a failure
                // rather than as an empty success list.
                if (menuPermissions.Any())
                {
                    var result = Result.Success(menuPermissions.Select(p => new MenuPermissionResponse(
                        p.Id.Value
                        , p.MenuID.Value
                        , p.Menu?.MenuName.Value ?? string.Empty
                        , p.Menu?.MenuClientID ?? string.Empty
                        , p.Menu?.ParentMenuClientID ?? string.Empty
                        , p.Menu?.Url?.Value ?? string.Empty
                        , p.Menu?.Level
                        , p.AllowAccess
                        , p.DetailAccess
                        , p.DownloadAccess
                        , p.RoleID?.Value
                        , p.UserID?.Value
                        , p.Role?.Name
                        , p.User?.DisplayName
                        )));
                    result.SetMessage("The menu permissions retrieved successfully");
                    return result;
                }
                // A user who has no permissions also reaches this message, so callers cannot tell
                // that case apart from an unknown user.
                return Result.Failure<IEnumerable<MenuPermissionResponse>>(new Error("MenuPermission.GetByUserId", "User does not exist"));

            }
            else {
                return Result.Failure<IEnumerable<MenuPermissionResponse>>(new Error("MenuPermission.GetByUserId", "User does not exist"));
            }
        }
        catch (Exception ex)
        {
            return Result.Failure<IEnumerable<MenuPermissionResponse>>(new Error("MenuPermission.GetByUserId", ex.Message));
        }
    }
}
