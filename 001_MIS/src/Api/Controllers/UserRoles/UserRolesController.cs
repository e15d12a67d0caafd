/*
 * Exposes versioned endpoints, restricted to the Super Admin role, for listing, reading, assigning
 * and removing user roles. The full list goes through IDataService under a cache key recorded in
 * the shared CacheKeyTracker. The per-user lookup sends its query straight through ISender without
 * caching. Each write sends a command and returns 400 with the Result on failure; only on success
 * does it pass the tracker to RemoveCache before returning 200.
 */
using Asp.Versioning;
using MIS.Api.Controllers.Roles;
using MIS.Api.Helpers;
using MIS.Api.Utility;
using MIS.Api.Utulity;
using MIS.Application.UserRoles.AddUserRole;
using MIS.Application.UserRoles.DeleteUserRole;
using MIS.Application.UserRoles.DeleteUserRolesByUserId;
using MIS.Application.UserRoles.GetAllUserRoles;
using MIS.Application.UserRoles.GetUserRoles;
using MIS.Application.Users.LogInUser;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Threading;
using System.Threading.Tasks;

namespace MIS.Api.Controllers.UserRoles;

/// <summary>
/// With only version 1 declared, the paths resolve as, for example,
/// api/v1/user-roles/get-all-user-roles.
/// </summary>
[ApiController]
[ApiVersion("1")]
[Route("api/v{version:apiVersion}/user-roles")]
public class UserRolesController : ControllerBase
{
    private readonly ISender _sender;
    private readonly IDataService _dataService;
    private readonly CacheKeyTracker _keyTracker;

    public UserRolesController(ISender sender, IDataService dataService, CacheKeyTracker keyTracker)
    {
        _sender = sender;
        _dataService = dataService;
        _keyTracker = keyTracker;
    }

    [HttpGet("get-all-user-roles")]
    [Authorize(Roles = "Super Admin")]
    public async Task<IActionResult> GetAllUserRoles(
        DataSourceLoadOptions loadOptions,
        CancellationToken cancellationToken)
    {
        // The interpolated string has no placeholders, so every caller and every load option
        // shares this one key.
        var cacheKey = $"GetAllUserRoles";
        _keyTracker.Add(cacheKey);

        var response = await _dataService.HandleQueryAsync<GetAllUserRolesQuery, UserRoleResponse>(
            cacheKey,
            new GetAllUserRolesQuery(),
            cancellationToken,
            loadOptions);

        return response;

    }

    [HttpGet("get-roles-by-user-id")]
    [Authorize(Roles = "Super Admin")]
    public async Task<IActionResult> GetUserRoles(
       [FromQuery] GetUserRoleRequest request,
        CancellationToken cancellationToken)
    {
        // The query goes straight to ISender instead of IDataService, so this result is never
        // cached here and RemoveCache does not touch it.
        GetUserRolesQuery query = new(request.UserId);

        var result = await _sender.Send(query, cancellationToken);

        if (result.IsFailure)
        {
            return BadRequest(result);
        }

        return Ok(result);
    }

    /// <summary>
    /// The request has no binding attribute; under [ApiController] a complex parameter like this is
    /// read from the request body.
    /// </summary>
    [HttpPost("assign-role-to-user")]
    [Authorize(Roles = "Super Admin")]
    public async Task<IActionResult> AssignUserRole(
         AssignUserRoleRequest request,
        CancellationToken cancellationToken)
    {
        AddUserRoleCommand command = new(
         request.UserId,
         request.RoleId);

        // On success the Result carries the new UserRole, and it is returned whole in the 200
        // body.
        Result<UserRole> result = await _sender.Send(command, cancellationToken);

        if (result.IsFailure)
        {
            return BadRequest(result);
        }

        //remove cache
        await _dataService.RemoveCache(_keyTracker, "");

        return Ok(result);
    }

    [HttpPost("delete-user-role")]
    [Authorize(Roles = "Super Admin")]
    public async Task<IActionResult> DeleteUserRole(
         DeleteUserRoleRequest request,
        CancellationToken cancellationToken)
    {
        DeleteUserRoleCommand command = new(
            request.UserRoleId);

        // The non-generic Result carries no value, only success or failure, which picks 400 or
        // 200.
        Result result = await _sender.Send(command, cancellationToken);

        if (result.IsFailure)
        {
            return BadRequest(result);
        }

        //remove cache
        await _dataService.RemoveCache(_keyTracker, "");

        return Ok(result);
    }

    [HttpPost("delete-all-roles-for-user")]
    [Authorize(Roles = "Super Admin")]
    public async Task<IActionResult> DeleteUserRoles(
         DeleteUserRolesByUserIdRequest request,
        CancellationToken cancellationToken)
    {
        // A single command removes every role of the user, and the cache is cleared once
        // afterwards rather than per role.
        DeleteUserRolesByUserIdCommand command = new(
            request.UserId);

        Result result = await _sender.Send(command, cancellationToken);

        if (result.IsFailure)
        {
            return BadRequest(result);
        }

        //remove cache
        await _dataService.RemoveCache(_keyTracker, "");

        return Ok(result);
    }
}
