/*
 * Maps a user to an agency. The command's UserAgency goes to the mapping service, the unit of work
 * then commits, and the outcome is wrapped in a Result<bool>. Any exception from either step is
 * caught and returned as a failed result instead of being thrown.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.UserAgencies;
using MIS.Application.Users.UserAgencies.AddUserAgencyCommand;
using MIS.Domain.Abstractions;

namespace MIS.Application.Users.UserAgencies.AddUserAgencyCommand;

internal sealed class AddUserAgencyCommandHandler(IUnitOfWork unitOfWork, IUserAgencyLocationMappingService userAgencyService)
    : ICommandHandler<AddUserAgencyCommand, bool>
{
    private readonly IUserAgencyLocationMappingService _userAgencyService = userAgencyService;
    private readonly IUnitOfWork _unitOfWork = unitOfWork;

    public async Task<Result<bool>> Handle(AddUserAgencyCommand command, CancellationToken cancellationToken)
    {
        try
        {
            await _userAgencyService.AddUserAgencyAsync(command.UserAgency, cancellationToken);
            // The save runs only after the add returns, so if the add throws, this save is
            // skipped.
            await _unitOfWork.SaveChangesAsync(cancellationToken);

            Result<bool> result = new(true,true, new Error("", ""));
            result.SetMessage(result.IsSuccess ? "User Agency was successfully mapped" : result.Error.Name);

            return result;
        }
        catch (Exception ex)
        {
            Result<bool> result = new(false, false, new Error("User.Agency User Mapping", ex.Message));
            result.SetMessage("There is error mapping user to agancy");

            return result;
        }
    }
}
