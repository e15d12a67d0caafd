/*
 * Exposes role management endpoints, each limited to callers in the "Super Admin" role. The role
 * list is read through the data service under a fixed cache key, which is first recorded in the
 * shared key tracker. Single-role lookups and the create, update and delete commands go straight
 * through the MediatR sender, and a failed result becomes a 400 response. After a write succeeds,
 * the same key tracker is passed to RemoveCache, so writes and cached reads are linked only
 * through that shared tracker instance.
 */
using Asp.Versioning;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using MIS.Api.Helpers;
using MIS.Api.Utility;
using MIS.Api.Utulity;
using MIS.Application.Roles.AddRole;
using MIS.Application.Roles.DeleteRole;
using MIS.Application.Roles.GetRole;
using MIS.Application.Roles.GetRoles;
using MIS.Application.Roles.GetUserRoles;
using MIS.Application.Roles.UpdateRole;

namespace MIS.Api.Controllers.Roles;

[ApiController]
[ApiVersion("1")]
[Route("api/v{version:apiVersion}/roles")]
public class RolesController : ControllerBase
{
    private readonly ISender _sender;
    private readonly IDataService _dataService;
    /// <summary>
    /// The instance that GetAllRoles records its key in; the write endpoints hand this same
    /// instance to RemoveCache.
    /// </summary>
    private readonly CacheKeyTracker _keyTracker;
    public RolesController(ISender sender, IDataService dataService, CacheKeyTracker keyTracker)
    {
        _sender = sender;
        _dataService = dataService;
        _keyTracker = keyTracker;
    }

    [HttpGet("get-all-roles")]
    [Authorize(Roles = "Super Admin")]
    public async Task<IActionResult> GetAllRoles(DataSourceLoadOptions loadOptions, CancellationToken cancellationToken)
    {
        // The key has no per-request parts, so every caller shares one cache entry whatever load
        // options they send.
        string cacheKey = "GetAllRoles";
        // Recorded on every call, before the query runs, so the key is in the tracker by the time
        // any later write calls RemoveCache.
        _keyTracker.Add(cacheKey);
        // The load options go to the data service with the query but are not part of the cache
        // key.
        var result = await _dataService.HandleQueryAsync<GetRolesQuery, Application.Users.LogInUser.RoleResponse>(cacheKey, new GetRolesQuery(), cancellationToken, loadOptions);
        return result;
    }

    [HttpGet("get-role-by-id")]
    [Authorize(Roles = "Super Admin")]
    public async Task<IActionResult> GetRoleById([FromQuery] GetRoleRequest request, CancellationToken cancellationToken)
    {
        var query = new GetRoleQuery(request.RoleId);
        var result = await _sender.Send(query, cancellationToken);
        // Any failure, including a role that is not found, returns 400 with the whole result
        // object as the body.
        if (result.IsFailure)
        {
            return BadRequest(result);
        }
        return Ok(result);
    }

    [HttpGet("get-user-roles-by-user-id")]
    [Authorize(Roles = "Super Admin")]
    public async Task<IActionResult> GetUserRoles([FromQuery] GetUserRoleRequest request, CancellationToken cancellationToken)
    {
        var query = new GetUserRolesQuery(request.UserId);
        var result = await _sender.Send(query, cancellationToken);
        if (result.IsFailure)
        {
            return BadRequest(result);
        }
        return Ok(result);
    }

    [HttpPost("add-role")]
    [Authorize(Roles = "Super Admin")]
    public async Task<IActionResult> CreateRole(CreateRoleRequest request, CancellationToken cancellationToken)
    {
        var query = new CreateRoleCommand(request.Name, request.Description, request.IsAutoAssigned);
        var result = await _sender.Send(query, cancellationToken);
        if (result.IsFailure)
        {
            return BadRequest(result);
        }

        // Cache removal runs only after the command succeeds, so a failed create returns early and
        // cached reads are left untouched.
        await _dataService.RemoveCache(_keyTracker, string.Empty);
        return Ok(result);
    }

    [HttpPost("update-role")]
    [Authorize(Roles = "Super Admin")]
    public async Task<IActionResult> UpdateRole(UpdateRoleRequest request, CancellationToken cancellationToken)
    {
        var query = new UpdateRoleCommand(request.RoleId, request.Name, request.Description, request.IsAutoAssigned);
        var result = await _sender.Send(query, cancellationToken);
        if (result.IsFailure)
        {
            return BadRequest(result);
        }

        await _dataService.RemoveCache(_keyTracker, string.Empty);
        return Ok(result);
    }

    [HttpPost("delete-role")]
    [Authorize(Roles = "Super Admin")]
    public async Task<IActionResult> DeleteRole(DeleteRoleRequest request, CancellationToken cancellationToken)
    {
        var query = new DeleteRoleCommand(request.RoleId);
        var result = await _sender.Send(query, cancellationToken);
        if (result.IsFailure)
        {
            return BadRequest(result);
        }

        await _dataService.RemoveCache(_keyTracker, string.Empty);
        return Ok(result);
    }
}
