/*
 * Removes a user-revenue-office mapping by the command's Id, using the same delete-then-save
 * sequence as the agency delete handler. The outcome is returned as a Result<bool>. Any exception,
 * including cancellation, is caught and reported as a failed result with the exception message in
 * its Error rather than rethrown.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Users.UserAgencies;
using MIS.Application.Users.UserAgencies.DeleteUserAgencyCommand;
using MIS.Domain.Abstractions;

namespace MIS.Application.Users.UserAgencies.DeleteUserRevenueOfficeCommand;

internal sealed class DeleteUserRevenueOfficeCommandHandler(IUnitOfWork unitOfWork, IUserAgencyLocationMappingService userAgencyService) : ICommandHandler<DeleteUserRevenueOfficeCommand, bool>
{
    private readonly IUserAgencyLocationMappingService _userAgencyService = userAgencyService;
    private readonly IUnitOfWork _unitOfWork = unitOfWork;

    public async Task<Result<bool>> Handle(DeleteUserRevenueOfficeCommand command, CancellationToken cancellationToken)
    {
        try
        {
            await _userAgencyService.DeleteUserRevenueOfficeAsync(command.Id, cancellationToken);
            // The save is reached only after DeleteUserRevenueOfficeAsync completes, which keeps
            // the deletion before its commit.
            await _unitOfWork.SaveChangesAsync(cancellationToken);

            Result<bool> result = new(true, true, new Error("", ""));
            result.SetMessage(result.IsSuccess ? "User RevenueOffice was successfully deleted" : result.Error.Name);

            return result;
        }
        catch (Exception ex)
        {
            Result<bool> result = new(false, false, new Error("User.RevenueOffice User deletion", ex.Message));
            result.SetMessage("There is error deleting user  RevenueOffice Mapping");

            return result;
        }
    }
}
