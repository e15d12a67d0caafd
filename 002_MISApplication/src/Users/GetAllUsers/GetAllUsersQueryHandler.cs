/*
 * Returns every user as a UserResponse list, with the authentication service as the source. A
 * failed fetch gives a failed result whose error description and message are both the service
 * error's Name. Each fetched user has its excluded roles filtered before its fields are copied
 * into a new UserResponse. When there are no users, the result is a success with an empty list.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Helpers;
using MIS.Application.Users.LogInUser;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;

namespace MIS.Application.Users.GetAllUsers;

internal class GetAllUsersQueryHandler : IQueryHandler<GetAllUsersQuery, List<UserResponse>>
{
    readonly IAuthenticationService _authenticationService;

    public GetAllUsersQueryHandler(IAuthenticationService authenticationService)
    {
        _authenticationService = authenticationService;
    }

    public async Task<Result<List<UserResponse>>> Handle(GetAllUsersQuery command, CancellationToken cancellationToken)
    {
        string errorCode = "User.GetAllUsers";

        // A failed result holds a null list through default!, not an empty one, so Value should
        // only be read after checking for success.
        Result<List<UserResponse>> result = new Result<List<UserResponse>>(default!, false, new Error(errorCode, "User does not exist"));
        result.SetMessage("User does not exist");
        try
        {
            Result<List<User>> userResult = await _authenticationService.GetAllUsersAsync();
            if (userResult.IsFailure)
            {
                result = new Result<List<UserResponse>>(default!, false, new Error(errorCode, userResult.Error.Name));
                result.SetMessage(userResult.Error.Name);
                return result;
            }

            List<UserResponse> userResponses = new List<UserResponse>();
            foreach (User user in userResult.Value)
            {
                UserResponse userResponse = new UserResponse();
                // Filtering runs before CopyFrom so that the copy reflects the filtered roles; a
                // null entry skips filtering but is still passed to CopyFrom.
                user?.FilterExcludedRoles();
                userResponse.CopyFrom(user);
                userResponses.Add(userResponse);
            }

            result = new Result<List<UserResponse>>(userResponses, true, new Error("", ""));
            result.SetMessage(result.IsSuccess ? "User(s) retrieved successfully" : result.Error.Name);
            return result;
        }
        catch (Exception ex)
        {
            Result<List<UserResponse>> exceptionResult = new Result<List<UserResponse>>(default!, false, new Error(errorCode, ex.Message));
            exceptionResult.SetMessage(ex.Message);
            return exceptionResult;

        }
    }
}
