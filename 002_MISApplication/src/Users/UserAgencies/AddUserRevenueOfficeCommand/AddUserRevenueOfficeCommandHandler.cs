/*
 * Maps a user to a revenue office in the same shape as the agency handler. The command's
 * UserRevenueOffice is passed to the mapping service, changes are saved through the unit of work,
 * and a Result<bool> reports the outcome. Exceptions from either await, cancellation included,
 * become a failed result.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.UserAgencies;
using MIS.Application.Users.UserAgencies.AddUserRevenueOfficeCommand;
using MIS.Domain.Abstractions;

namespace MIS.Application.Users.UserAgencies.AddUserRevenueOfficeCommand;

internal sealed class AddUserRevenueOfficeCommandHandler(IUnitOfWork unitOfWork, IUserAgencyLocationMappingService userAgencyService)
    : ICommandHandler<AddUserRevenueOfficeCommand, bool>
{
    private readonly IUserAgencyLocationMappingService _userAgencyService = userAgencyService;
    private readonly IUnitOfWork _unitOfWork = unitOfWork;

    public async Task<Result<bool>> Handle(AddUserRevenueOfficeCommand command, CancellationToken cancellationToken)
    {
        try
        {
            await _userAgencyService.AddUserRevenueOfficeAsync(command.UserRevenueOffice, cancellationToken);
            await _unitOfWork.SaveChangesAsync(cancellationToken);

            Result<bool> result = new(true,true, new Error("", ""));
            result.SetMessage(result.IsSuccess ? "User RevenueOffice was successfully mapped" : result.Error.Name);

            return result;
        }
        catch (Exception ex)
        {
            // The exception text is kept in the Error, while the message shown is a fixed string.
            Result<bool> result = new(false, false, new Error("User.RevenueOffice User Mapping", ex.Message));
            result.SetMessage("There is error mapping user to RevenueOffice");

            return result;
        }
    }
}
