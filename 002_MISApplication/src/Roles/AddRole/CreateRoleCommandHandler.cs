/*
 * Creates a role from the command's name, description and auto-assign flag, adds it through the
 * role repository and commits through the unit of work. Response fields are copied from the entity
 * before saving, and the Id is filled in afterwards. Any exception, from the repository, the save
 * or the Id read, is turned into a failed result with the exception message.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Helpers;
using MIS.Application.Users.LogInUser;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;


namespace MIS.Application.Roles.AddRole;

internal sealed class CreateRoleCommandHandler : ICommandHandler<CreateRoleCommand, RoleResponse>
{
    private readonly IRoleRepository _roles;
    private readonly IUnitOfWork _unitOfWork;

    public CreateRoleCommandHandler(IRoleRepository roles, IUnitOfWork unitOfWork)
    {
        _roles = roles;
        _unitOfWork = unitOfWork;
    }

    public async Task<Result<RoleResponse>> Handle(CreateRoleCommand command, CancellationToken cancellationToken)
    {
        try
        {

            Role r = new(command.Name)
            {
                Description = command.Description,
                IsAutoAssigned = command.IsAutoAssigned
            };

            var role = _roles.AddRole(r);
            RoleResponse roleResponse = new();
            roleResponse.CopyFrom(role);
            await _unitOfWork.SaveChangesAsync(cancellationToken);

            // Read only after SaveChangesAsync; if Id is still null here, .Value throws
            // InvalidOperationException and the catch below returns a failure.
            roleResponse.Id = role.Id!.Value;

            var result = Result.Success(roleResponse);

            result.SetMessage(result.IsSuccess
                ? "User role was created successfully"
                : result.Error.Name);

            return result;
        }
        catch (Exception ex)
        {
            var result = new Result<RoleResponse>(null, false, new Error("UserRole.CreateRole", ex.Message));
            result.SetMessage(ex.Message);
            return result;
        }
    }

}
