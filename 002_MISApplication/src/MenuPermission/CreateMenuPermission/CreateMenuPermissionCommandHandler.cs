/*
 * Creates one menu permission from a command that gives a menu, a role and three access flags, and
 * links it to a user only when UserID parses as a GUID. The new entity is added through the
 * repository and committed with the unit of work's SaveChangesAsync. It is then mapped into a
 * response, with fallbacks for any related menu, role or user that is not populated. An exception
 * at any step produces a failed Result under the "MenuPermission.Create" code.
 */
using MediatR;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Menu;
using MIS.Domain.Users;

namespace MIS.Application.MenuPermission.CreateMenuPermission;


internal sealed class CreateMenuPermissionCommandHandler : ICommandHandler<CreateMenuPermissionCommand, MenuPermissionResponse>
{
    private readonly IMenuPermissionRepository _repository;
    private readonly IUnitOfWork _unitOfWork;

    public CreateMenuPermissionCommandHandler(IMenuPermissionRepository repository, IUnitOfWork unitOfWork)
    {
        _repository = repository;
        _unitOfWork = unitOfWork;
    }

    public async Task<Result<MenuPermissionResponse>> Handle(CreateMenuPermissionCommand command, CancellationToken cancellationToken)
    {
        try
        {
            var menuPermission = new Domain.Menu.MenuPermission(
                new MenuId(command.MenuID),
                new RoleId(command.RoleID),
                command.AllowAccess,
                command.DetailAccess,
                command.DownloadAccess
            );
            // A null, empty or non-GUID UserID fails TryParse and is skipped without error,
            // leaving the permission bound only to the role.
            if (Guid.TryParse(command.UserID, out var userId))
            {
                menuPermission.AssignUser(new Domain.Users.UserId(userId));
            }
            // The add is followed by SaveChangesAsync on the unit of work, and the response is
            // built only after both have completed.
            await _repository.AddAsync(menuPermission);
            await _unitOfWork.SaveChangesAsync(cancellationToken);

            // Menu, Role and User may be null on the new entity. In that case the menu text fields
            // fall back to empty strings, while Level, RoleID, UserID, role name and display name
            // fall back to null.
            var result = Result.Success(new MenuPermissionResponse(
                menuPermission.Id.Value,
                menuPermission.MenuID.Value,
                menuPermission.Menu?.MenuName.Value ?? string.Empty,
                menuPermission.Menu?.MenuClientID ?? string.Empty,
                menuPermission.Menu?.ParentMenuClientID ?? string.Empty,
                menuPermission.Menu?.Url?.Value ?? string.Empty,
                menuPermission.Menu?.Level,
                menuPermission.AllowAccess,
                menuPermission.DetailAccess,
                menuPermission.DownloadAccess,
                menuPermission.RoleID?.Value,
                menuPermission.UserID?.Value,
                menuPermission.Role?.Name,
                menuPermission.User?.DisplayName
            ));

            result.SetMessage("The menu permission created successfully");
            return result;
        }
        catch (Exception ex)
        {
            // Unlike the success path, the failure Result gets no SetMessage call; the exception
            // text is carried only in the Error.
            return Result.Failure<MenuPermissionResponse>(new Error(
               "MenuPermission.Create",
               ex.Message));
        }
    }
}
