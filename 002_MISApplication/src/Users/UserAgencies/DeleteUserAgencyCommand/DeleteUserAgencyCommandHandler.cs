/*
 * Removes a user-agency mapping by the command's Id. The mapping service deletes it, the unit of
 * work saves, and the result is a Result<bool>. An exception from either step is caught and
 * returned as a failure whose Error holds the exception message.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.UserAgencies;
using MIS.Application.Users.UserAgencies.DeleteUserAgencyCommand;
using MIS.Domain.Abstractions;

namespace MIS.Application.Users.UserAgencies.DeleteUserAgencyCommand;

internal sealed class DeleteUserAgencyCommandHandler(IUnitOfWork unitOfWork, IUserAgencyLocationMappingService userAgencyService) : ICommandHandler<DeleteUserAgencyCommand, bool>
{
    private readonly IUserAgencyLocationMappingService _userAgencyService = userAgencyService;
    private readonly IUnitOfWork _unitOfWork = unitOfWork;

    public async Task<Result<bool>> Handle(DeleteUserAgencyCommand command, CancellationToken cancellationToken)
    {
        try
        {
            await _userAgencyService.DeleteUserAgencyAsync(command.Id, cancellationToken);
            // This runs only if the delete call returned without throwing, so a failed delete
            // commits nothing here.
            await _unitOfWork.SaveChangesAsync(cancellationToken);

            Result<bool> result = new(true, true, new Error("", ""));
            result.SetMessage(result.IsSuccess ? "User Agency was successfully deleted" : result.Error.Name);

            return result;
        }
        catch (Exception ex)
        {
            Result<bool> result = new(false, false, new Error("User.Agency User deletion", ex.Message));
            result.SetMessage("There is error deleting user to Agency");

            return result;
        }
    }
}
