/*
 * Updates a role by building a replacement Role from the command, passing it to the repository,
 * committing the unit of work and returning a RoleResponse with a success message; any exception
 * becomes a failure result instead of propagating.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Helpers;
using MIS.Application.Roles.UpdateRole;
using MIS.Application.Users.LogInUser;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;

namespace MIS.Api.Controllers.Roles;

internal sealed class UpdateRoleCommandHandler : ICommandHandler<UpdateRoleCommand, RoleResponse>
{
    private readonly IRoleRepository _roles;
    private readonly IUnitOfWork _unitOfWork;

    public UpdateRoleCommandHandler(IRoleRepository roles, IUnitOfWork unitOfWork)
    {
        _roles = roles;
        _unitOfWork = unitOfWork;
    }

    public async Task<Result<RoleResponse>> Handle(UpdateRoleCommand command, CancellationToken cancellationToken)
    {
        try
        {
            var newRole = new Role(command.Name)
            {
                Id = new RoleId(command.RoleId),
                Description = command.Description,
                IsAutoAssigned = command.IsAutoAssigned
            };

            // The response is filled from the role the repository returns, not from the command.
            var role = _roles.UpdateRole(newRole);
            var roleResponse = new RoleResponse();
            roleResponse.CopyFrom(role);

            // The save uses CancellationToken.None, so cancelling the request does not abort the
            // commit.
            await _unitOfWork.SaveChangesAsync(CancellationToken.None);

            roleResponse.Id = role.Id.Value;
            Result<RoleResponse> result = Result.Success(roleResponse);
            result.SetMessage("Role was updated successfully");

            return result;
        }
        catch (Exception ex)
        {
            // Failures carry the code UpdateRole.Error and the exception's message.
            return Result.Failure<RoleResponse>(new Error("UpdateRole.Error", ex.Message));
        }
    }
}
