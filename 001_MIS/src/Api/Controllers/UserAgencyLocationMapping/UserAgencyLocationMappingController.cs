/*
 * Exposes versioned HTTP endpoints that link users to collection agencies and revenue offices, and
 * that list the agencies and offices available. Read endpoints build a cache key, record it in the
 * shared CacheKeyTracker, and hand the key and a MediatR query to IDataService, returning whatever
 * IActionResult it produces. Write endpoints turn the request body or query into domain entities,
 * send a command through ISender, and answer 400 with the Result on failure. Only on success do
 * they pass the tracker to RemoveCache before answering 200. The tracker is the only link between
 * the two paths, so a read key reaches a later write only if it was added here first.
 */
using Asp.Versioning;
using MIS.Api.Helpers;
using MIS.Api.Utulity;
using MIS.Application.Users.UserAgencies;
using MIS.Application.Users.UserAgencies.DeleteUserAgencyCommand;
using MIS.Application.Users.UserAgencies.DeleteUserRevenueOfficeCommand;
using MIS.Application.Users.UserAgencies.GetAllUserAgenciesQuery;
using MIS.Application.Users.UserAgencies.GetAllCollectionAgenciesQuery;
using MIS.Application.Users.UserAgencies.GetAllUserRevenueOfficesQuery;
using MIS.Application.Users.UserAgencies.GetAllRevenueOfficesQuery;
using MIS.Application.Users.UserAgencies.GetUserAgencyByIdQuery;
using MIS.Application.Users.UserAgencies.GetUserRevenueOfficeByIdQuery;
using MIS.Application.Users.UserAgencies.GetUserAgencyByUserIdQuery;
using MIS.Application.Users.UserAgencies.GetUserRevenueOfficeByUserIdQuery;
using MIS.Application.Users.UserAgencies.UpdateUserAgencyCommand;
using MIS.Application.Users.UserAgencies.UpdateUserRevenueOfficeCommand;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using MIS.Application.Users;
using MIS.Application.Users.UserAgencies.AddOrUpdateUserAgencyWithRevenueOffices;
using MIS.Api.Utility;
using MIS.Domain.Abstractions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MIS.Api.Controllers.UserAgencyLocationMapping;

/// <summary>
/// Request model for adding or updating a user agency with associated revenue offices
/// </summary>
public class AddOrUpdateUserAgencyWithRevenueOfficesRequest
{
    /// <summary>
    /// Applied both to the agency and to every revenue office built from this request, because the
    /// office entries carry no user id of their own.
    /// </summary>
    public Guid UserId { get; set; }
    /// <summary>
    /// The null! initializer only quiets nullable warnings; a body without this field binds it as
    /// null, and the value is passed unchanged to the UserAgency constructor.
    /// </summary>
    public string AgencyCode { get; set; } = null!;
    /// <summary>
    /// Defaults to an empty list so that, when the body omits the field, the projection in
    /// AddOrUpdateUserAgencyWithRevenueOffices yields an empty array rather than a null reference.
    /// </summary>
    public List<UserRevenueOfficeDto> UserRevenueOffices { get; set; } = new();
}

/// <summary>
/// Revenue office DTO for request (without userId as it's set at the top level)
/// </summary>
public class UserRevenueOfficeDto
{
    public string RevenueOfficeCode { get; set; } = null!;
}


// DTOs for request body
public class AddUserAgencyRequest
{
    public Guid UserId { get; set; }
    public string AgencyCode { get; set; } = null!;
    /// <summary>
    /// A bool absent from the body binds as false, so a new mapping is inactive unless the caller
    /// sends true.
    /// </summary>
    public bool IsActive { get; set; }
    /// <summary>
    /// Taken from the caller as sent, not from the authenticated user, and copied onto the entity
    /// by AddUserAgency.
    /// </summary>
    public string? CreatedBy { get; set; }
}

public class AddUserRevenueOfficeRequest
{
    public Guid UserId { get; set; }
    public string RevenueOfficeCode { get; set; } = null!;
    public bool IsActive { get; set; }
    public string? CreatedBy { get; set; }
}

public class UpdateUserAgencyRequest
{
    /// <summary>
    /// Wrapped in UserAgencyId by UpdateUserAgency to name the existing row the update command
    /// targets.
    /// </summary>
    public int Id { get; set; }
    public Guid UserId { get; set; }
    public string AgencyCode { get; set; } = null!;
    /// <summary>
    /// There is no CreatedBy here; UpdateUserAgency sets only IsActive on the rebuilt entity.
    /// </summary>
    public bool IsActive { get; set; }
}

public class UpdateUserRevenueOfficeRequest
{
    /// <summary>
    /// Wrapped in UserRevenueOfficeId by UpdateUserRevenueOffice to name the existing row the
    /// update command targets.
    /// </summary>
    public int Id { get; set; }
    public Guid UserId { get; set; }
    public string RevenueOfficeCode { get; set; } = null!;
    public bool IsActive { get; set; }
}

public class DeleteUserAgencyRequest
{
    public int Id { get; set; }
}

public class GetUserAgencyByIdRequest
{
    public int Id { get; set; }
}

public class GetUserAgencyByUserIdRequest
{
    public Guid UserId { get; set; }
}

/// <summary>
/// With only version 1 declared, the paths resolve as, for example,
/// api/v1/user-mapping/user-agencies-get-all.
/// </summary>
[ApiController]
[ApiVersion("1")]
[Route("api/v{version:apiVersion}/user-mapping")]
public class UserAgencyLocationMappingController : ControllerBase
{
    private readonly ISender _sender;
    private readonly IDataService _dataService;
    /// <summary>
    /// Reads add their keys to this instance and writes hand the same instance to RemoveCache,
    /// which is how a write reaches keys produced by earlier reads.
    /// </summary>
    private readonly CacheKeyTracker _keyTracker;

    public UserAgencyLocationMappingController(IDataService dataService, CacheKeyTracker cacheKeyTracker, ISender sender)
    {
       _sender = sender;
        _dataService = dataService;
        _keyTracker = cacheKeyTracker;
    }

    #region User Agency Operations

    /// <summary>
    /// Get user agencies by user ID (simple query string)
    /// </summary>
    [HttpGet("user-agencies-get-by-user-id")]
    [Authorize]
    public async Task<IActionResult> GetUserAgenciesByUserId(
        [FromQuery] Guid userId,
        CancellationToken cancellationToken)
    {
        // The key is per user: a Guid interpolates in its hyphenated form, giving
        // UserAgenciesByUserId_ followed by that text.
        var cacheKey = $"UserAgenciesByUserId_{userId}";
        // The key is recorded before the query runs, so even the first, uncached request leaves it
        // in the tracker.
        _keyTracker.Add(cacheKey);

        // Unlike the get-all endpoints, no load options are passed, so no primary key or paging
        // settings apply here.
        var response = await _dataService.HandleQueryAsync<GetUserAgencyByUserIdQuery, Application.Users.UserAgencies.DTO.UserAgencyDto>(
            cacheKey,
            new GetUserAgencyByUserIdQuery(userId),
            cancellationToken);
        return response;
    }

    /// <summary>
    /// Get user agency by ID
    /// </summary>
    [HttpGet("user-agency-get-by-id")]
    [Authorize]
    public async Task<IActionResult> GetUserAgencyById(
        [FromQuery] Domain.Users.UserAgencies.UserAgencyId id,
        CancellationToken cancellationToken)
    {
        // The key text depends on how UserAgencyId renders itself in string interpolation.
        var cacheKey = $"UserAgencyById_{id}";
        _keyTracker.Add(cacheKey);
        var response = await _dataService.HandleObjectAsync<GetUserAgencyByIdQuery, Application.Users.UserAgencies.DTO.UserAgencyDto>(
            cacheKey,
            new GetUserAgencyByIdQuery(id),
            cancellationToken);
        return response;
    }

    /// <summary>
    /// Get all user agencies with filtering and pagination
    /// </summary>
    [HttpGet("user-agencies-get-all")]
    [Authorize]
    public async Task<IActionResult> GetAllUserAgencies(
        DataSourceLoadOptions loadOptions,
        CancellationToken cancellationToken)
    {
        // The key is fixed and does not include loadOptions, so every filter, sort or page request
        // for this list shares this one key.
        var cacheKey = "UserAgencies_All";
        _keyTracker.Add(cacheKey);
        // Overwrites any primary key the client sent and names the DTO's Id property, set before
        // the options reach HandleQueryAsync.
        loadOptions.PrimaryKey = new[] { "Id" };
        var response = await _dataService.HandleQueryAsync<GetAllUserAgenciesQuery, Application.Users.UserAgencies.DTO.UserAgencyDto>(cacheKey, new GetAllUserAgenciesQuery(), cancellationToken, loadOptions);
        return response;
    }

    /// <summary>
    /// Get user revenue office by ID
    /// </summary>
    [HttpGet("user-office-get-by-id")]
    [Authorize]
    public async Task<IActionResult> GetUserRevenueOfficeById(
        [FromQuery] int id,
        CancellationToken cancellationToken)
    {
        // For id 42 the key is UserRevenueOfficeById_42; the raw int is wrapped in
        // UserRevenueOfficeId only when the query is built.
        var cacheKey = $"UserRevenueOfficeById_{id}";
        _keyTracker.Add(cacheKey);
        var response = await _dataService.HandleObjectAsync<GetUserRevenueOfficeByIdQuery, Application.Users.UserAgencies.DTO.UserRevenueOfficeDto>(
            cacheKey,
            new GetUserRevenueOfficeByIdQuery(new Domain.Users.UserRevenueOffice.UserRevenueOfficeId(id)),
            cancellationToken);

        return response;
    }

    /// <summary>
    /// Get all user revenue offices with filtering and pagination
    /// </summary>
    [HttpGet("user-offices-get-all")]
    [Authorize]
    public async Task<IActionResult> GetAllUserRevenueOffices(
        DataSourceLoadOptions loadOptions,
        CancellationToken cancellationToken)
    {
        var cacheKey = "UserRevenueOffices_All";
        _keyTracker.Add(cacheKey);
        // Unlike the other lists, this DTO's key property is UserRevenueOfficeId rather than Id.
        loadOptions.PrimaryKey = new[] { "UserRevenueOfficeId" };
        var response = await _dataService.HandleQueryAsync<GetAllUserRevenueOfficesQuery, Application.Users.UserAgencies.DTO.UserRevenueOfficeDto>(cacheKey, new GetAllUserRevenueOfficesQuery(), cancellationToken, loadOptions);
        return response;
    }

    /// <summary>
    /// Get all collection agencies with filtering and pagination
    /// </summary>
    [HttpGet("collection-agency-get-all")]
    [Authorize]
    public async Task<IActionResult> GetAllCollectionAgencies(
        DataSourceLoadOptions loadOptions,
        CancellationToken cancellationToken)
    {
        // Same fixed-key pattern as the other lists: one key for all load options, with the
        // primary key forced to Id.
        var cacheKey = "CollectionAgencies_All";
        _keyTracker.Add(cacheKey);
        loadOptions.PrimaryKey = new[] { "Id" };
        var response = await _dataService.HandleQueryAsync<GetAllCollectionAgenciesQuery, Application.Users.UserAgencies.DTO.CollectionAgencyDto>(cacheKey, new GetAllCollectionAgenciesQuery(), cancellationToken, loadOptions);
        return response;
    }

    /// <summary>
    /// Get all revenue offices with filtering and pagination
    /// </summary>
    [HttpGet("revenue-office-get-all")]
    [Authorize]
    public async Task<IActionResult> GetAllRevenueOffices(
        DataSourceLoadOptions loadOptions,
        CancellationToken cancellationToken)
    {
        // Same fixed-key pattern: one key for all load options, with the primary key forced to Id.
        var cacheKey = "RevenueOffices_All";
        _keyTracker.Add(cacheKey);
        loadOptions.PrimaryKey = new[] { "Id" };
        var response = await _dataService.HandleQueryAsync<GetAllRevenueOfficesQuery, Application.Users.UserAgencies.DTO.RevenueOfficeDto>(cacheKey, new GetAllRevenueOfficesQuery(), cancellationToken, loadOptions);
        return response;
    }

    /// <summary>
    /// Add a new user agency
    /// </summary>
    [HttpPost("user-agencies-add")]
    [Authorize]
    public async Task<IActionResult> AddUserAgency(
        [FromBody] AddUserAgencyRequest request,
        CancellationToken cancellationToken)
    {
        // The entity is created from user id and agency code only; the initializer then sets
        // IsActive and CreatedBy, replacing whatever the constructor gave them.
        var command = new Application.Users.UserAgencies.AddUserAgencyCommand.AddUserAgencyCommand(
            new Domain.Users.UserAgencies.UserAgency(request.UserId, request.AgencyCode)
            {
                IsActive = request.IsActive,
                CreatedBy = request.CreatedBy
            });

        Result<bool> result = await _sender.Send(command, cancellationToken);

        // On failure the Result goes back as the 400 body and RemoveCache is skipped, so cached
        // reads are left as they were.
        if(result.IsFailure)
        {
            return BadRequest(result);
        }

        //remove cache
        await _dataService.RemoveCache(_keyTracker, "");

        // Reached only after RemoveCache completes, so the 200 is sent once the tracked keys have
        // been handed to the data service.
        return Ok(result);
    }

    /// <summary>
    /// Update an existing user agency
    /// </summary>
    [HttpPost("user-agencies-update")]
    [Authorize]
    public async Task<IActionResult> UpdateUserAgency(
        [FromBody] UpdateUserAgencyRequest request,
        CancellationToken cancellationToken)
    {
        // The body id is wrapped in UserAgencyId so the rebuilt entity points at the existing row;
        // only IsActive is set through the initializer.
        var command = new UpdateUserAgencyCommand(
            new Domain.Users.UserAgencies.UserAgency(
                new Domain.Users.UserAgencies.UserAgencyId(request.Id),
                request.UserId,
                request.AgencyCode)
            {
                IsActive = request.IsActive
            });

        Result<bool> result = await _sender.Send(command, cancellationToken);

        if(result.IsFailure)
        {
            return BadRequest(result);
        }

        //remove cache
        await _dataService.RemoveCache(_keyTracker, "");

        return Ok(result);
    }

    /// <summary>
    /// Delete a user agency
    /// </summary>
    [HttpPost("user-agencies-delete")]
    [Authorize]
    public async Task<IActionResult> DeleteUserAgency(
        [FromQuery] Domain.Users.UserAgencies.UserAgencyId id,
        CancellationToken cancellationToken)
    {
        // The id is bound from the query string even though this is a POST route.
        var command = new DeleteUserAgencyCommand(
            id);

        // The result type comes from the command's declaration; only IsFailure is read before
        // choosing 400 or 200.
        var result = await _sender.Send(command, cancellationToken);

        if (result.IsFailure)
        {
            return BadRequest(result);
        }

        //remove cache
        await _dataService.RemoveCache(_keyTracker, "");

        return Ok(result);
    }

    /// <summary>
    /// Get user revenue offices by user ID (simple query string)
    /// </summary>
    [HttpGet("user-offices-get-by-user-id")]
    [Authorize]
    public async Task<IActionResult> GetUserRevenueOfficesByUserId(
        [FromQuery] Guid userId,
        CancellationToken cancellationToken)
    {
        // The key is per user, e.g. UserRevenueOfficesByUserId_ followed by the Guid's hyphenated
        // text, so each user's offices have their own key.
        var cacheKey = $"UserRevenueOfficesByUserId_{userId}";
        _keyTracker.Add(cacheKey);
        var response = await _dataService.HandleQueryAsync<GetUserRevenueOfficeByUserIdQuery, Application.Users.UserAgencies.DTO.UserRevenueOfficeDto>(
            cacheKey,
            new GetUserRevenueOfficeByUserIdQuery(userId),
            cancellationToken);

        return response;
    }

    /// <summary>
    /// Add a new user revenue office
    /// </summary>
    [HttpPost("user-offices-add")]
    [Authorize]
    public async Task<IActionResult> AddUserRevenueOffice(
        [FromBody] AddUserRevenueOfficeRequest request,
        CancellationToken cancellationToken)
    {
        // Mirrors AddUserAgency: the constructor takes user id and office code, and the
        // initializer adds IsActive and CreatedBy.
        var command = new Application.Users.UserAgencies.AddUserRevenueOfficeCommand.AddUserRevenueOfficeCommand(
            new Domain.Users.UserRevenueOffice.UserRevenueOffice(request.UserId, request.RevenueOfficeCode)
            {
                IsActive = request.IsActive,
                CreatedBy = request.CreatedBy
            });

        Result<bool> result = await _sender.Send(command, cancellationToken);

        if(result.IsFailure)
        {
            return BadRequest(result);
        }

        //remove cache
        await _dataService.RemoveCache(_keyTracker, "");

        return Ok(result);
    }

    /// <summary>
    /// Update an existing user revenue office
    /// </summary>
    [HttpPost("user-offices-update")]
    [Authorize]
    public async Task<IActionResult> UpdateUserRevenueOffice(
        [FromBody] UpdateUserRevenueOfficeRequest request,
        CancellationToken cancellationToken)
    {
        // The body id is wrapped in UserRevenueOfficeId to point at the existing row; only
        // IsActive is set, as the request has no CreatedBy.
        var command = new UpdateUserRevenueOfficeCommand(
            new Domain.Users.UserRevenueOffice.UserRevenueOffice(
                new Domain.Users.UserRevenueOffice.UserRevenueOfficeId(request.Id),
                request.UserId,
                request.RevenueOfficeCode)
            {
                IsActive = request.IsActive
            });

        Result<bool> result = await _sender.Send(command, cancellationToken);

        if(result.IsFailure)
        {
            return BadRequest(result);
        }

        //remove cache
        await _dataService.RemoveCache(_keyTracker, "");

        return Ok(result);
    }

    /// <summary>
    /// Delete a user revenue office
    /// </summary>
    [HttpPost("user-offices-delete")]
    [Authorize]
    public async Task<IActionResult> DeleteUserRevenueOffice(
        [FromQuery] Domain.Users.UserRevenueOffice.UserRevenueOfficeId id,
        CancellationToken cancellationToken)
    {
        // As with agency deletion, the id comes from the query string on a POST route.
        var command = new DeleteUserRevenueOfficeCommand(
            id);

        var result = await _sender.Send(command, cancellationToken);

        if (result.IsFailure)
        {
            return BadRequest(result);
        }

        //remove cache
        await _dataService.RemoveCache(_keyTracker, "");

        return Ok(result);
    }

    /// <summary>
    /// Add or update user agency with multiple revenue offices
    /// </summary>
    [HttpPost("user-agencies-revenue-offices-add-or-update")]
    [Authorize]
    public async Task<IActionResult> AddOrUpdateUserAgencyWithRevenueOffices(
        [FromBody] AddOrUpdateUserAgencyWithRevenueOfficesRequest request,
        CancellationToken cancellationToken)
    {
        // Build user agency
        var userAgency = new Domain.Users.UserAgencies.UserAgency(request.UserId, request.AgencyCode);

        // Build revenue offices array
        var revenueOffices = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(request.UserRevenueOffices, r =>
            new Domain.Users.UserRevenueOffice.UserRevenueOffice(request.UserId, r.RevenueOfficeCode)
        ));

        // Build command
        var command = new AddOrUpdateUserAgencyWithRevenueOfficesCommand(userAgency, revenueOffices);

        // Execute command
        Result<bool> result = await _sender.Send(command, cancellationToken);

        // The agency and every office built above were sent as one command, so one Result covers
        // them all. For example, two office codes yield a two-element array that shares
        // request.UserId.
        if (result.IsFailure)
        {
            return BadRequest(result);
        }

        //remove cache
        await _dataService.RemoveCache(_keyTracker, "");

        // The cache is cleared once for the whole batch, after the combined command succeeds.
        return Ok(result);
    }

    #endregion
}
