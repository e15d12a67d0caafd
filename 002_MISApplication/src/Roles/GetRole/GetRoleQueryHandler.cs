/*
 * Looks up one role by its id, copies it into a RoleResponse and wraps that in a Result with a
 * status message. The companion validator requires a non-empty RoleId. Any exception from the
 * lookup or the copy is caught and returned as a failed Result carrying the exception text.
 */
using FluentValidation;
using MediatR;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Helpers;
using MIS.Application.Users.LogInUser;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;

namespace MIS.Application.Roles.GetRole;

internal sealed class GetRoleQueryHandler : IQueryHandler<GetRoleQuery, RoleResponse>
{
    private readonly IRoleRepository _roles;

    public GetRoleQueryHandler(IRoleRepository roles)
    {
        _roles = roles;
    }

    public async Task<Result<RoleResponse>> Handle(GetRoleQuery request, CancellationToken cancellationToken)
    {
        try
        {
            // The repository call is synchronous, so it runs on a thread-pool thread and is
            // awaited.
            var role = await Task.Run(() => _roles.GetRole(request.RoleId));
            var roleResponse = new RoleResponse();
            roleResponse.CopyFrom(role);

            var result = new Result<RoleResponse>(roleResponse, true, new Error("", ""));
            result.SetMessage(result.IsSuccess ? "User role was retrieved successfully" :result.Error.Name);

            return result;
        }
        catch (Exception ex)
        {
            // A failure carries no value and uses the error code UserRole.GetRole.
            var result = new Result<RoleResponse>(null, false, new Error("UserRole.GetRole", ex.Message));
            result.SetMessage(ex.Message);

            return result;
        }
    }
}

internal sealed class GetRoleQueryHandlerValidator : AbstractValidator<GetRoleQuery>
{
    public GetRoleQueryHandlerValidator()
    {
        RuleFor(c => c.RoleId).NotEmpty();
    }
}
