/*
 * Replaces a role's whole set of menu permissions with the list in the command, then returns the
 * role's permissions as read back from the repository. Each list item becomes an entity bound to
 * the command's RoleID, with no user assigned. The role's existing permissions are deleted, the
 * new ones are added, and the unit of work saves; these steps run in that order. Any exception
 * gives a failed Result.
 */
using MediatR;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Menu;
using MIS.Domain.Users;

namespace MIS.Application.MenuPermission.CreateMenuPermissionByArray;


internal sealed class CreateMenuPermissionArrayCommandHandler : IQueryHandler<CreateMenuPermissionArrayCommand, List<MenuPermissionResponse>>
{
    private readonly IMenuPermissionRepository _repository;
    private readonly IUnitOfWork _unitOfWork;

    public CreateMenuPermissionArrayCommandHandler(IMenuPermissionRepository repository, IUnitOfWork unitOfWork)
    {
        _repository = repository;
        _unitOfWork = unitOfWork;
    }

    public async Task<Result<List<MenuPermissionResponse>>> Handle(CreateMenuPermissionArrayCommand command, CancellationToken cancellationToken)
    {
        try
        {
            // The "== true" comparisons turn a null flag into false, so items that omit a flag
            // deny that access.
            var menuPermissions = command.MenuPermissions.Select(x => new Domain.Menu.MenuPermission(
                new MenuId(x.MenuId),
                new RoleId(command.RoleID),
                x.AllowAccess == true,
                x.DetailAccess == true,
                x.DownloadAccess == true
            )).ToList();

            // The delete runs before the add, so the role is left with exactly the new list. An
            // empty list leaves the role with no menu permissions.
            await _repository.DeleteByRolesIdAsync(command.RoleID);
            await _repository.AddRangeAsync(menuPermissions);
            await _unitOfWork.SaveChangesAsync(cancellationToken);


            // The response is built by reloading from the repository rather than from the
            // in-memory list. User ID, role name and display name are always null here.
            var result = Result.Success(
                (await _repository.GetByRoleIdAsync(new RoleId(command.RoleID)))
                .Select(mp => new MenuPermissionResponse(
                    mp.Id.Value,
                    mp.MenuID.Value,
                    mp.Menu?.MenuName.Value ?? "",
                    mp.Menu?.MenuClientID ?? string.Empty,
                    mp.Menu?.ParentMenuClientID ?? string.Empty,
                    mp.Menu?.Url?.Value ?? string.Empty,
                    mp.Menu?.Level,
                    mp.AllowAccess,
                    mp.DetailAccess,
                    mp.DownloadAccess,
                    mp.RoleID.Value,
                    null,
                    null,
                    null
                )).ToList());

            result.SetMessage("The menu permissions created successfully");
            return result;
        }
        catch (Exception ex)
        {
            // The same error code as the single create is used, so callers cannot tell the two
            // operations apart by code alone.
            return Result.Failure<List<MenuPermissionResponse>>(new Error(
               "MenuPermission.Create",
               ex.Message));
        }
    }
}
