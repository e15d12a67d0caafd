using Asp.Versioning;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using MIS.Api.Helpers;
using MIS.Api.Utility;
using MIS.Api.Utulity;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Users.ChangePassword;
using MIS.Application.Users.DeleteUser;
using MIS.Application.Users.DisableUser;
using MIS.Application.Users.EnableUser;
using MIS.Application.Users.GetAllUsers;
using MIS.Application.Users.GetUserById;
using MIS.Application.Users.GetUserByName;
using MIS.Application.Users.LogInUser;
using MIS.Application.Users.LogOut;
using MIS.Application.Users.RegisterUser;
using MIS.Application.Users.ResetPassword;
using MIS.Application.Users.TwoFactors;
using MIS.Application.Users.UpdateUser;
using MIS.Domain.Users;

namespace MIS.Api.Controllers.Users;

/// <summary>
/// Log-in, passwords and the administration of users. Only the routes a caller uses before holding
/// a token are anonymous; the administration routes require the "Super Admin" role. A failed
/// Result is returned as 400, a successful one as 200, both with the Result as the body.
/// </summary>
[ApiController]
[ApiVersion("1")]
[Route("api/v{version:apiVersion}/users")]
public class UsersController : ControllerBase
{
    private readonly ISender _sender;
    private readonly IDataService _dataService;
    private readonly CacheKeyTracker _keyTracker;
    private readonly IUserContext _userContext;

    public UsersController(ISender sender, IDataService dataService, CacheKeyTracker keyTracker, IUserContext userContext)
    {
        _sender = sender;
        _dataService = dataService;
        _keyTracker = keyTracker;
        _userContext = userContext;
    }

    [HttpPost("log-in")]
    [AllowAnonymous]
    public async Task<IActionResult> LogIn(LogInUserRequest request, CancellationToken cancellationToken)
    {
        var command = new LogInUserCommand(request.Email, request.Password, request.IsPersistent);
        var result = await _sender.Send(command, cancellationToken);
        if (result.IsFailure)
        {
            return BadRequest(result);
        }
        return Ok(result);
    }

    [HttpPost("log-out")]
    [Authorize]
    public async Task<IActionResult> LogOut(LogOutRequest request, CancellationToken cancellationToken)
    {
        var command = new LogOutCommand(request.Email);
        var result = await _sender.Send(command, cancellationToken);
        if (result.IsFailure)
        {
            return BadRequest(result);
        }
        return Ok(result);
    }

    [HttpPost("register")]
    [Authorize(Roles = "Super Admin")]
    public async Task<IActionResult> Register(RegisterUserRequest request, CancellationToken cancellationToken)
    {
        var command = new RegisterUserCommand(request.Email, request.FirstName, request.LastName, request.Password,
            request.PhoneNumber, request.BranchId, request.RoleId, request.AutoConfirmMail, request.IsSuperAdmin,
            request.IsMinistryAdmin, request.IsBranchAdmin);
        var result = await _sender.Send(command, cancellationToken);
        if (result.IsFailure)
        {
            return BadRequest(result);
        }
        await _dataService.RemoveCache(_keyTracker, string.Empty);
        return Ok(result);
    }

    /// <summary>
    /// Confirms the e-mail address of a registered user with the token from the verification mail.
    /// </summary>
    [HttpPost("verify-email")]
    [AllowAnonymous]
    public async Task<IActionResult> VerifyEmail(VerifyEmailCommand command, CancellationToken cancellationToken)
    {
        var result = await _sender.Send(command, cancellationToken);
        if (result.IsFailure)
        {
            return BadRequest(result);
        }
        return Ok(result);
    }

    [HttpPost("forgot-password")]
    [AllowAnonymous]
    public async Task<IActionResult> ForgotPassword(ForgotPasswordRequest request, CancellationToken cancellationToken)
    {
        var command = new ForgotPasswordCommand(request.Email, request.UserResetPasswordUrl);
        var result = await _sender.Send(command, cancellationToken);
        if (result.IsFailure)
        {
            return BadRequest(result);
        }
        return Ok(result);
    }

    [HttpPost("reset-password")]
    [AllowAnonymous]
    public async Task<IActionResult> ResetPassword(ResetPasswordRequest request, CancellationToken cancellationToken)
    {
        var command = new ResetPasswordCommand(request.Email, request.Password, request.Token);
        var result = await _sender.Send(command, cancellationToken);
        if (result.IsFailure)
        {
            return BadRequest(result);
        }
        return Ok(result);
    }

    /// <summary>
    /// Changes the password of the signed-in user, identified by the token rather than the request.
    /// </summary>
    [HttpPost("change-password")]
    [Authorize]
    public async Task<IActionResult> ChangePassword(ChangePasswordRequest request, CancellationToken cancellationToken)
    {
        var command = new ChangePasswordCommand(_userContext.IdentityId ?? string.Empty, request.CurrentPassword,
            request.NewPassword, request.ConfirmNewPassword);
        var result = await _sender.Send(command, cancellationToken);
        if (result.IsFailure)
        {
            return BadRequest(result);
        }
        return Ok(result);
    }

    [HttpPost("two-factors")]
    [AllowAnonymous]
    public async Task<IActionResult> TwoFactors(TwoFactorsRequest request, CancellationToken cancellationToken)
    {
        var command = new TwoFactorsCommand(request.Email, request.Token);
        var result = await _sender.Send(command, cancellationToken);
        if (result.IsFailure)
        {
            return BadRequest(result);
        }
        return Ok(result);
    }

    [HttpGet("get-user-by-id")]
    [Authorize(Roles = "Super Admin")]
    public async Task<IActionResult> GetUserById([FromQuery] GetUserByIdRequest request, CancellationToken cancellationToken)
    {
        var result = await _sender.Send(new GetUserByIdQuery(request.UserId), cancellationToken);
        if (result.IsFailure)
        {
            return BadRequest(result);
        }
        return Ok(result);
    }

    [HttpGet("get-user-by-name")]
    [Authorize(Roles = "Super Admin")]
    public async Task<IActionResult> GetUserByName([FromQuery] GetUserByNameRequest request, CancellationToken cancellationToken)
    {
        var result = await _sender.Send(new GetUserByNameQuery(request.Email), cancellationToken);
        if (result.IsFailure)
        {
            return BadRequest(result);
        }
        return Ok(result);
    }

    [HttpGet("get-all-users")]
    [Authorize(Roles = "Super Admin")]
    public async Task<IActionResult> GetAllUsers([FromQuery] GetAllUsersRequest request, DataSourceLoadOptions loadOptions, CancellationToken cancellationToken)
    {
        string cacheKey = "GetAllUsers";
        _keyTracker.Add(cacheKey);
        return await _dataService.HandleQueryAsync<GetAllUsersQuery, UserResponse>(cacheKey, new GetAllUsersQuery(), cancellationToken, loadOptions);
    }

    [HttpPost("update-user")]
    [Authorize(Roles = "Super Admin")]
    public async Task<IActionResult> UpdateUser(UpdateUserRequest request, CancellationToken cancellationToken)
    {
        var command = new UpdateUserCommand(request.UserIdentity, new FirstName(request.FirstName),
            new LastName(request.LastName), new Email(request.Email), request.phoneNumber,
            request.TwoFactorRequired, request.SuppressNotification);
        var result = await _sender.Send(command, cancellationToken);
        if (result.IsFailure)
        {
            return BadRequest(result);
        }
        await _dataService.RemoveCache(_keyTracker, string.Empty);
        return Ok(result);
    }

    [HttpPost("enable-user")]
    [Authorize(Roles = "Super Admin")]
    public async Task<IActionResult> EnableUser(EnableUserRequest request, CancellationToken cancellationToken)
    {
        var result = await _sender.Send(new EnableUserCommand(request.UserId), cancellationToken);
        if (result.IsFailure)
        {
            return BadRequest(result);
        }
        await _dataService.RemoveCache(_keyTracker, string.Empty);
        return Ok(result);
    }

    [HttpPost("disable-user")]
    [Authorize(Roles = "Super Admin")]
    public async Task<IActionResult> DisableUser(DisableUserRequest request, CancellationToken cancellationToken)
    {
        var result = await _sender.Send(new DisableUserCommand(request.UserId), cancellationToken);
        if (result.IsFailure)
        {
            return BadRequest(result);
        }
        await _dataService.RemoveCache(_keyTracker, string.Empty);
        return Ok(result);
    }

    [HttpPost("delete-user")]
    [Authorize(Roles = "Super Admin")]
    public async Task<IActionResult> DeleteUser(DeleteUserRequest request, CancellationToken cancellationToken)
    {
        var result = await _sender.Send(new DeleteUserCommand(request.UserId), cancellationToken);
        if (result.IsFailure)
        {
            return BadRequest(result);
        }
        await _dataService.RemoveCache(_keyTracker, string.Empty);
        return Ok(result);
    }
}
