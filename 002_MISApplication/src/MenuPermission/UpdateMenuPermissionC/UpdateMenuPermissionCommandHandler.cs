/*
 * Updates one menu permission and returns its new state. The entity is loaded by ID, failing with
 * "MenuPermission not found." if it is absent. Its role and allow flag are then changed, a user is
 * assigned only when the command carries a valid Guid, and the repository update is committed
 * through the unit of work. The response is built from the in-memory entity after saving, and any
 * exception becomes a "MenuPermission.Update" failure.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Menu;
using MIS.Domain.Users;

namespace MIS.Application.MenuPermission.UpdateMenuPermissionC;

/// <summary>
/// Handles the UpdateMenuPermissionCommand request.
/// </summary>
internal sealed class UpdateMenuPermissionCommandHandler(IMenuPermissionRepository repository, IUnitOfWork unitOfWork) : ICommandHandler<UpdateMenuPermissionCommand, MenuPermissionResponse>
{
    private readonly IMenuPermissionRepository _repository = repository;
    private readonly IUnitOfWork _unitOfWork = unitOfWork;

    public async Task<Result<MenuPermissionResponse>> Handle(UpdateMenuPermissionCommand command, CancellationToken cancellationToken)
    {
        try
        {
            var menuPermission = await _repository.GetByIdAsync(command.MenuPermissionID);
            if (menuPermission == null)
            {
                return Result.Failure<MenuPermissionResponse>(new Error("MenuPermission.Update"
                    ,"MenuPermission not found."));
            }
            // This handler passes only the role and AllowAccess; DetailAccess and DownloadAccess
            // are read back from the entity for the response.
            menuPermission.UpdateAccess(new RoleId(command.RoleID), command.AllowAccess);
            // An empty or malformed UserID skips AssignUser, so in that case this handler makes no
            // user change.
            if (Guid.TryParse(command.UserID, out var userID))
            {
                menuPermission.AssignUser(new UserId(userID));
            }

            await _repository.UpdateAsync(menuPermission);
            await _unitOfWork.SaveChangesAsync(cancellationToken);
            var result = Result.Success(new MenuPermissionResponse(
                menuPermission.Id.Value
                , menuPermission.MenuID.Value
                , menuPermission.Menu?.MenuName.Value ?? string.Empty
                , menuPermission.Menu?.MenuClientID ?? string.Empty
                , menuPermission.Menu?.ParentMenuClientID ?? string.Empty
                , menuPermission.Menu?.Url?.Value ?? string.Empty
                , menuPermission.Menu?.Level
                , menuPermission.AllowAccess
                , menuPermission.DetailAccess
                , menuPermission.DownloadAccess
                , menuPermission.RoleID?.Value
                , menuPermission.UserID?.Value
                , menuPermission.Role?.Name
                , menuPermission.User?.DisplayName
                ));
            result.SetMessage("The menu permission updated successfully");
            return result;

        }
        catch (Exception ex)
        {
            return Result.Failure<MenuPermissionResponse>(new Error("MenuPermission.Update", ex.Message));
        }
    }
}
