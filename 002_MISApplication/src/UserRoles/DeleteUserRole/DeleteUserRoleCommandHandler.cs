/*
 * Deletes one user role by id through the repository and saves through the unit of work. It
 * returns a plain success with a message, or a failure holding the exception text.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;

namespace MIS.Application.UserRoles.DeleteUserRole;

internal sealed class DeleteUserRoleCommandHandler : ICommandHandler<DeleteUserRoleCommand>
{
    private readonly IUserRoleRepository _repository;
    private readonly IUnitOfWork _unitOfWork;

    public DeleteUserRoleCommandHandler(IUserRoleRepository repository, IUnitOfWork unitOfWork)
    {
        _repository = repository;
        _unitOfWork = unitOfWork;
    }

    public async Task<Result> Handle(DeleteUserRoleCommand request, CancellationToken cancellationToken)
    {
        try
        {
            // The repository takes the unwrapped value of the typed id, not the id itself.
            _repository.DeleteUserRole(request.UserRoleId.Value);
            await _unitOfWork.SaveChangesAsync();
            var response = Result.Success();
            response.SetMessage("The user role was successfully deleted");

            return response;
        }
        catch (Exception ex)
        {
            return Result.Failure(new Error("DeleteUserRole.Failed", ex.Message));
        }
    }
}
