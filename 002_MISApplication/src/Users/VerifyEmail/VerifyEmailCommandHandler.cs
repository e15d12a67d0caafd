/*
 * Verifies a user's email through the authentication service and maps the verified user to a
 * UserResponse. Service failures and thrown exceptions both become failure results with the code
 * User.VerifyEmail, where the error name and the result message are the same text.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Helpers;
using MIS.Application.Users.LogInUser;
using MIS.Domain.Abstractions;

namespace MIS.Application.Users.VerifyEmail;

internal sealed class VerifyEmailCommandHandler : ICommandHandler<VerifyEmailCommand, UserResponse>
{
    private readonly IJwtService _jwtService;
    private readonly IAuthenticationService _authenticationService;

    public VerifyEmailCommandHandler(IJwtService jwtService, IAuthenticationService authenticationService)
    {
        _jwtService = jwtService;
        _authenticationService = authenticationService;
    }

    public async Task<Result<UserResponse>> Handle(VerifyEmailCommand request, CancellationToken cancellationToken)
    {
        var errorCode = "User.VerifyEmail";
        Result<UserResponse> result = new Result<UserResponse>(null, false, new Error(errorCode, "User does not exist"));

        result.SetMessage("User does not exist");

        try
        {
            // The token is URL-unescaped first, so an encoded value such as %2B reaches the
            // service as +.
            var user = await _authenticationService.VerifyEmailAsync(request.Email, Uri.UnescapeDataString(request.Token));

            if (user.IsFailure)
            {
                result = new Result<UserResponse>(null, false, new Error(errorCode, user.Error.Name));
                result.SetMessage(user.Error.Name);
                return result;
            }

            var userResponse = new UserResponse();
            userResponse.CopyFrom(user.Value);

            // Success carries an Error with an empty code and name, and the message is set on the
            // result.
            var response = new Result<UserResponse>(userResponse, true, new Error("", ""));
            response.SetMessage(response.IsSuccess ? "Use's Email was verified successfully" : user.Error.Name);

            return response;
        }
        catch (Exception ex)
        {
            // Exceptions are caught here, so callers receive a failed result rather than an
            // exception.
            result = new Result<UserResponse>(null, false, new Error(errorCode, ex.Message));
            result.SetMessage(ex.Message);
            return result;
        }
    }
}
