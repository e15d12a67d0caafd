/*
 * Assigns a role to a user by building a UserRole from the raw ids, adding it through the
 * repository and saving through the unit of work. It returns the added entity in a success result.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;

namespace MIS.Application.UserRoles.AddUserRole;

internal sealed class AddUserRoleCommandHandler : ICommandHandler<AddUserRoleCommand, UserRole>
{
    private readonly IUserRoleRepository _repository;
    private readonly IUnitOfWork _unitOfWork;

    public AddUserRoleCommandHandler(IUserRoleRepository repository, IUnitOfWork unitOfWork)
    {
        _repository = repository;
        _unitOfWork = unitOfWork;
    }

    public async Task<Result<UserRole>> Handle(AddUserRoleCommand request, CancellationToken cancellationToken)
    {
        try
        {
            var userRole = new UserRole
            {
                UserId = new UserId(request.UserId),
                RoleId = new RoleId(request.RoleId)
            };

            var addedUserRole = _repository.AddUserRole(userRole);
            // The save follows the add, so a success result is built only once the save has
            // finished without throwing.
            await _unitOfWork.SaveChangesAsync();
            var response = Result.Success(addedUserRole);
            response.SetMessage("The role was successfully assigned to the user");

            return response;
        }
        catch (Exception ex)
        {
            // Any exception from building, adding or saving yields a failure coded
            // AddUserRole.Failed that carries the exception text.
            return Result.Failure<UserRole>(new Error("AddUserRole.Failed", ex.Message));
        }
    }
}
