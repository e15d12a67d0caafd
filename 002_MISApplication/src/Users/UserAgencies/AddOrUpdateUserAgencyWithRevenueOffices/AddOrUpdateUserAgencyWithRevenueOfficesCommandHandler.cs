/*
 * Maps a user's agency and revenue offices in one step. The location mapping service adds or
 * updates both from the command, then the unit of work saves, and a true result is returned. Any
 * exception from either call becomes a false result. That result carries the code User.Mapping,
 * the exception text as its error, and a generic message.
 */
using MediatR;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using System.Threading;
using System.Threading.Tasks;

namespace MIS.Application.Users.UserAgencies.AddOrUpdateUserAgencyWithRevenueOffices;

internal sealed class AddOrUpdateUserAgencyWithRevenueOfficesCommandHandler
    : ICommandHandler<AddOrUpdateUserAgencyWithRevenueOfficesCommand, bool>
{
    private readonly IUserAgencyLocationMappingService _userAgencyService;
    private readonly IUnitOfWork _unitOfWork;

    public AddOrUpdateUserAgencyWithRevenueOfficesCommandHandler(
        IUserAgencyLocationMappingService userAgencyService,
        IUnitOfWork unitOfWork)
    {
        _userAgencyService = userAgencyService;
        _unitOfWork = unitOfWork;
    }

    public async Task<Result<bool>> Handle(
        AddOrUpdateUserAgencyWithRevenueOfficesCommand command,
        CancellationToken cancellationToken)
    {
        try
        {
            await _userAgencyService.AddOrUpdateUserAgencyWithRevenueOfficesAsync(
                command.UserAgency,
                command.UserRevenueOffices, cancellationToken);

            // Saving comes after the service call, so if the service throws, this handler reaches
            // no save.
            await _unitOfWork.SaveChangesAsync(cancellationToken);

            Result<bool> result = new Result<bool>(true, true, new Error("", ""));
            result.SetMessage("UserAgency and RevenueOffices were successfully mapped.");
            return result;
        }
        catch (System.Exception ex)
        {
            Error error = new Error("User.Mapping", ex.Message);
            Result<bool> failureResult = new Result<bool>(false, false, error);
            // The user-facing message stays generic; the exception text is only in the error.
            failureResult.SetMessage($"An error occurred while mapping UserAgency and RevenueOffices.");
            return failureResult;
        }
    }
}
