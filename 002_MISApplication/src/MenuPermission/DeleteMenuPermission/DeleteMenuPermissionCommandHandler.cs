/*
 * Deletes one menu permission. It loads the entity by the command's ID and returns a
 * "MenuPermission.Delete" failure when none is found; otherwise it removes the entity and commits
 * through the unit of work. Any exception becomes a failure carrying the exception's message
 * instead of propagating.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Menu;

namespace MIS.Application.MenuPermission.DeleteMenuPermission;

/// <summary>
/// Handles the DeleteMenuPermissionCommand request.
/// </summary>
internal sealed class DeleteMenuPermissionCommandHandler(IMenuPermissionRepository repository, IUnitOfWork unitOfWork) : ICommandHandler<DeleteMenuPermissionCommand, bool>
{
    private readonly IMenuPermissionRepository _repository = repository;
    private readonly IUnitOfWork _unitOfWork = unitOfWork;

    public async Task<Result<bool>> Handle(DeleteMenuPermissionCommand command, CancellationToken cancellationToken)
    {
        try
        {
            var menuPermission = await _repository.GetByIdAsync(command.MenuPermissionID);
            if (menuPermission == null)
            {
                return Result.Failure<bool>(new Error("MenuPermission.Delete"
                    ,"MenuPermission not found."));
            }
            // The delete uses the loaded entity's ID value, so it is only attempted once the
            // lookup above has succeeded.
            await _repository.DeleteAsync(menuPermission.Id.Value);
            await _unitOfWork.SaveChangesAsync(cancellationToken);
            return Result.Success(true);

        }
        catch (Exception ex)
        {
            return Result.Failure<bool>(new Error("MenuPermission.Delete", ex.Message));
        }
    }
}
