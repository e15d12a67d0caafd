/*
 * Looks up a user by e-mail through the authentication service and returns it as a UserResponse
 * inside a Result. A failed lookup becomes a failure that keeps the service's error text but takes
 * the code User.GetUserByName, and an exception becomes a failure carrying its message. On success
 * FilterExcludedRoles runs on the domain user before CopyFrom fills the response. The work is
 * synchronous, so each path returns an already completed Task.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Helpers;
using MIS.Application.Users.LogInUser;
using MIS.Domain.Abstractions;

namespace MIS.Application.Users.GetUserByName;

internal sealed class GetUserByNameQueryHandler : IQueryHandler<GetUserByNameQuery, UserResponse>
{
    private readonly IAuthenticationService _authenticationService;

    public GetUserByNameQueryHandler(IAuthenticationService authenticationService)
    {
        _authenticationService = authenticationService;
    }

    public Task<Result<UserResponse>> Handle(GetUserByNameQuery query, CancellationToken cancellationToken)
    {
        string errorCode = "User.GetUserByName";
        try
        {
            var userResult = _authenticationService.GetUser(query.Email);
            if (userResult.IsFailure)
            {
                // The service's Error.Name serves as both the error text and the message, while
                // the service's code is replaced.
                Result<UserResponse> failure = new Result<UserResponse>(null, false, new Error(errorCode, userResult.Error.Name));
                failure.SetMessage(userResult.Error.Name);
                return Task.FromResult(failure);
            }

            var user = userResult.Value;
            user.FilterExcludedRoles();
            UserResponse userResponse = new UserResponse();
            userResponse.CopyFrom(user);

            Result<UserResponse> result = new Result<UserResponse>(userResponse, true, new Error("", ""));
            result.SetMessage("User retrieved successfully");
            return Task.FromResult(result);
        }
        catch (Exception ex)
        {
            Result<UserResponse> exceptionResult = new Result<UserResponse>(null, false, new Error(errorCode, ex.Message));
            exceptionResult.SetMessage(ex.Message);
            return Task.FromResult(exceptionResult);
        }
    }
}
