/*
 * Deletes a user. The UserId string is parsed as a Guid and passed straight to the authentication
 * service without loading the user first, and then the unit of work saves changes. Failures are
 * returned as a Result instead of being thrown.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Users;

namespace MIS.Application.Users.DeleteUser;

internal sealed class DeleteUserCommandHandler
    : ICommandHandler<DeleteUserCommand, bool>
{

    private readonly IAuthenticationService _authenticationService;
    private readonly IUserRepository _userRepository;
    private readonly IUnitOfWork _unitOfWork;

    public DeleteUserCommandHandler(
        IAuthenticationService authenticationService,
        IUserRepository userRepository,
        IUnitOfWork unitOfWork)
    {
        _authenticationService = authenticationService;
        _userRepository = userRepository;
        _unitOfWork = unitOfWork;
    }
    public async Task<Result<bool>> Handle(DeleteUserCommand request, CancellationToken cancellationToken)
    {
        var errorCode = "User.DeleteUser";

        // This preset failure is returned only when the id does not parse as a Guid.
        var result = new Result<bool>(false, false, new Error(errorCode, "User does not exist"));
        result.SetMessage("User does not exist");
        try
        {
            if (Guid.TryParse(request.UserId, out Guid userId))
            {
                
                result = await _authenticationService.DeleteUserAsync(userId);

                // Saving happens before IsSuccess is checked, so it runs after both successful and
                // failed deletions.
                await _unitOfWork.SaveChangesAsync(cancellationToken);

                // A failed deletion uses its error's Name as the message instead of the preset
                // text.
                result.SetMessage(result.IsSuccess ? "User was deleted successfully" : result.Error.Name);
                return result;
            }
            else return result;
        }
        catch (Exception ex)
        {
            // Any exception from deleting or saving becomes a failed Result whose message is the
            // exception text.
            var errorResult = new Result<bool>(false, false, new Error(errorCode, ex.Message));
            errorResult.SetMessage(ex.Message);
            return errorResult;
        }
    }
}
