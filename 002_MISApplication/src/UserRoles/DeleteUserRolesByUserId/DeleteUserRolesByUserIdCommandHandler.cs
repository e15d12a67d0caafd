/*
 * Deletes a user's role assignments by passing the unwrapped user id to the repository, then saves
 * through the unit of work. It returns a success with a message, or a failure coded
 * DeleteUserRoles.Failed on any exception.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;

namespace MIS.Application.UserRoles.DeleteUserRolesByUserId;

internal sealed class DeleteUserRolesByUserIdCommandHandler : ICommandHandler<DeleteUserRolesByUserIdCommand>
{
    private readonly IUserRoleRepository _repository;
    private readonly IUnitOfWork _unitOfWork;

    public DeleteUserRolesByUserIdCommandHandler(IUserRoleRepository repository, IUnitOfWork unitOfWork)
    {
        _repository = repository;
        _unitOfWork = unitOfWork;
    }

    public async Task<Result> Handle(DeleteUserRolesByUserIdCommand request, CancellationToken cancellationToken)
    {
        try
        {
            _repository.DeleteUserRoles(request.UserId.Value);
            // The save is awaited after the delete call, so success is reported only if saving did
            // not throw.
            await _unitOfWork.SaveChangesAsync();
            var response = Result.Success();
            response.SetMessage("The user role was successfully deleted for the user");

            return response;
        }
        catch (Exception ex)
        {
            return Result.Failure(new Error("DeleteUserRoles.Failed", ex.Message));
        }
    }
}
