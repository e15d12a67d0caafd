/*
 * Updates one user-agency assignment through the mapping service, then saves the unit of work, and
 * reports the outcome as a bool Result. A throw from either step is caught; the result then holds
 * false, with the exception text in its error.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;

namespace MIS.Application.Users.UserAgencies.UpdateUserAgencyCommand;

internal sealed class UpdateUserAgencyCommandHandler(IUnitOfWork unitOfWork, IUserAgencyLocationMappingService userAgencyService)
    : ICommandHandler<UpdateUserAgencyCommand, bool>
{
    private readonly IUserAgencyLocationMappingService _userAgencyService = userAgencyService;
    private readonly IUnitOfWork _unitOfWork = unitOfWork;

    public async Task<Result<bool>> Handle(UpdateUserAgencyCommand command, CancellationToken cancellationToken)
    {
        try
        {
            await _userAgencyService.UpdateUserAgencyAsync(command.UserAgency, cancellationToken);
            // Runs only after the service call returns, so a throw there skips the save.
            await _unitOfWork.SaveChangesAsync(cancellationToken);

            Result<bool> result = new(true, true, new Error("", ""));
            result.SetMessage("User Agency was successfully updated");

            return result;
        }
        catch (Exception ex)
        {
            Result<bool> result = new(false, false, new Error("User.Agency User Mapping update", ex.Message));
            // The message stays generic; the exception text is carried only in Error.Name.
            result.SetMessage("There is error updating user to Agency");

            return result;
        }
    }
}
