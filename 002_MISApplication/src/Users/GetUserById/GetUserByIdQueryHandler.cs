/*
 * Looks up a user from an id given as text and returns it as a UserResponse inside a Result, never
 * throwing. The text is parsed to a Guid, the authentication service is asked for that user,
 * FilterExcludedRoles runs on the domain user, and CopyFrom fills the response. A bad id, a failed
 * lookup and a missing user all return the same prepared failure. An exception becomes a failure
 * carrying its message, and each path returns an already completed Task.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Helpers;
using MIS.Application.Users.LogInUser;
using MIS.Domain.Abstractions;

namespace MIS.Application.Users.GetUserById;

internal sealed class GetUserByIdQueryHandler : IQueryHandler<GetUserByIdQuery, UserResponse>
{
    private readonly IAuthenticationService _authenticationService;

    public GetUserByIdQueryHandler(IAuthenticationService authenticationService)
    {
        _authenticationService = authenticationService;
    }

    public Task<Result<UserResponse>> Handle(GetUserByIdQuery query, CancellationToken cancellationToken)
    {
        string errorCode = "User.GetUserById";
        // Built up front so every early return shares it; e.g. the text "abc" fails TryParse and
        // the caller gets code User.GetUserById with "User does not exist".
        Result<UserResponse> result = new Result<UserResponse>(null, false, new Error(errorCode, "User does not exist"));
        result.SetMessage("User does not exist");

        try
        {
            if (!Guid.TryParse(query.UserId, out Guid userId))
            {
                return Task.FromResult(result);
            }

            // GetUser(Guid) succeeds with a null user when the id is unknown.
            var userResult = _authenticationService.GetUser(userId);
            if (userResult.IsFailure || userResult.Value is null)
            {
                return Task.FromResult(result);
            }

            var user = userResult.Value;
            user.FilterExcludedRoles();
            UserResponse userResponse = new UserResponse();
            userResponse.CopyFrom(user);

            // An Error with empty code and name, equal by value to Error.None.
            result = new Result<UserResponse>(userResponse, true, new Error("", ""));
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
