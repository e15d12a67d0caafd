/*
 * Deletes a role by its id through the role repository, commits with the unit of work, and reports
 * true on success. Any exception from the delete or the save becomes a failed result whose value
 * is false and whose message is the exception text.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;


namespace MIS.Application.Roles.DeleteRole;

internal sealed class CreateRoleCommandHandler : IQueryHandler<DeleteRoleCommand, bool>
{
    private readonly IRoleRepository _roles;
    private readonly IUnitOfWork _unitOfWork;

    public CreateRoleCommandHandler(IRoleRepository roles, IUnitOfWork unitOfWork)
    {
        _roles = roles;
        _unitOfWork = unitOfWork;
    }

    public async Task<Result<bool>> Handle(DeleteRoleCommand command, CancellationToken cancellationToken)
    {
        try
        {
            _roles.DeleteRole(command.RoleId);
            await _unitOfWork.SaveChangesAsync();

            var result = new Result<bool>(true, true, new Error("", ""));

            result.SetMessage(result.IsSuccess ? "User role was deleted successfully" : result.Error.Name);
            return result;
        }
        catch (Exception ex)
        {
            // The value is false rather than null, so callers get a bool value on the failure path
            // as well.
            var result = new Result<bool>(false, false, new Error("UserRole.DeleteRole", ex.Message));
            result.SetMessage(ex.Message);
            return result;
        }
    }
}
