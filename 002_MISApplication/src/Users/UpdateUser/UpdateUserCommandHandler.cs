/*
 * Updates a user's profile. It loads the user by identity from the repository and applies the
 * command's names, email, phone number, notification flag and two-factor flag to the entity. It
 * then sends the change through the authentication service and only then saves the unit of work.
 * The response is copied from the value the service returns. Each failure path returns a failed
 * Result instead of throwing.
 */
using MediatR;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Helpers;
using MIS.Application.Users.LogInUser;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;
using System.Threading;
using System.Threading.Tasks;

namespace MIS.Application.Users.UpdateUser;

internal sealed class UpdateUserCommandHandler
    : ICommandHandler<UpdateUserCommand, UserResponse>
{
    private readonly IAuthenticationService _authenticationService;
    private readonly IUserRepository _userRepository;
    private readonly IUnitOfWork _unitOfWork;

    public UpdateUserCommandHandler(
        IAuthenticationService authenticationService,
        IUserRepository userRepository,
        IUnitOfWork unitOfWork)
    {
        _authenticationService = authenticationService;
        _userRepository = userRepository;
        _unitOfWork = unitOfWork;
    }

    public async Task<Result<UserResponse>> Handle(
        UpdateUserCommand command,
        CancellationToken cancellationToken)
    {
        User? user = null;
        string errorCode = "User.UpdateUser";
        // Default failure for an unknown identity; it is also reused, with its message replaced,
        // when the service update fails.
        Result<UserResponse> result = new Result<UserResponse>(null, false, new Error(errorCode, $"User does not exist"));
        result.SetMessage($"User does not exist");

        try
        {
            user = _userRepository.GetByIdentity(command.UserIdentity);

            if (user == null)
            {
                return result;
            }

            user.UpdateUser(command.FirstName, command.LastName,
                command.Email, command.phoneNumber, null, command.SuppressNotification, command.TwoFactorRequired);

            var response = await _authenticationService.UpdateUserAsync(user);
            UserResponse userResponse = new UserResponse();

            // On service failure the result keeps the "User does not exist" error but its message
            // becomes the service's error name, and the method returns before saving.
            if (response.IsFailure)
            {
                result.SetMessage(response.Error.Name);
                return result;
            }

            // Saving follows the service call, so a rejected update returns before
            // SaveChangesAsync is reached.
            await _unitOfWork.SaveChangesAsync(cancellationToken);
            userResponse.CopyFrom(response.Value);

            result = new Result<UserResponse>(userResponse, true, new Error("", ""));
            result.SetMessage(result.IsSuccess ? "User was updated successfully" : response.Error.Name);

            return result;
        }
        catch (System.Exception ex)
        {
            Result<UserResponse> failureResult = new Result<UserResponse>(null, false, new Error(errorCode, ex.Message));
            failureResult.SetMessage(ex.Message);
            return failureResult;
        }
    }
}
