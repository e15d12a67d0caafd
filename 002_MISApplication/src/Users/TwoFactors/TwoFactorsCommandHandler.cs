/*
 * Completes two-factor sign-in by passing the command's email and token to the authentication
 * service's verification and returning that result. Only its message is set: a success text, or
 * the error name on failure. Any exception becomes a failed result with the code User:TwoFactor
 * and the exception's message.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.LogInUser;
using MIS.Domain.Abstractions;
using System.Threading;
using System.Threading.Tasks;

namespace MIS.Application.Users.TwoFactors;

internal sealed class TwoFactorsCommandHandler : ICommandHandler<TwoFactorsCommand, AuthenticationResponse>
{
    private readonly IJwtService _jwtService;
    private readonly IAuthenticationService _authenticationService;

    private readonly IUnitOfWork _unitOfWork;

    public TwoFactorsCommandHandler(
        IJwtService jwtService,
        IAuthenticationService authenticationService,
        IUnitOfWork unitOfWork)
    {
        _jwtService = jwtService;
        _authenticationService = authenticationService;
        _unitOfWork = unitOfWork;
    }

    public async Task<Result<AuthenticationResponse>> Handle(TwoFactorsCommand request, CancellationToken cancellationToken)
    {
        try
        {
            // The service's Result, including any tokens it holds, is returned as is; this handler
            // only overwrites its message.
            Result<AuthenticationResponse> response = await _authenticationService.VerifyTwoFactor(request.Email, request.Token);

            response.SetMessage(response.IsSuccess ? $"User Verified successfully" : response.Error.Name);

            return response;
        }
        catch (System.Exception ex)
        {
            var error = new Error($"User:TwoFactor", $"{ex.Message}");
            // The value is null, so callers must check IsSuccess before reading the response.
            var result = new Result<AuthenticationResponse>(null, false, error);
            result.SetMessage(ex.Message);
            return result;
        }
    }
}
