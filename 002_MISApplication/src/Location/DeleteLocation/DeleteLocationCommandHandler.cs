/*
 * Handles a delete command for a location identified by its code. It looks the location up and
 * returns a not-found failure if there is none; otherwise it asks the repository to delete it and
 * commits through the unit of work. Every outcome, including any thrown exception, comes back as a
 * Result<bool> under error code Location.Delete instead of propagating.
 */
namespace MIS.Application.Location.DeleteLocation;

using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Agency;
using System.Threading;
using System.Threading.Tasks;

internal sealed class DeleteLocationCommandHandler
    : ICommandHandler<DeleteLocationCommand, bool>
{
    private readonly ILocationRepository _locationRepository;
    private readonly IUnitOfWork _unitOfWork;

    public DeleteLocationCommandHandler(
        ILocationRepository locationRepository,
        IUnitOfWork unitOfWork)
    {
        _locationRepository = locationRepository;
        _unitOfWork = unitOfWork;
    }

    public async Task<Result<bool>> Handle(DeleteLocationCommand command, CancellationToken cancellationToken)
    {
        var errorCode = "Location.Delete";
        var errorResult = new Result<bool>(false, false, new Error(errorCode, "Location could not be deleted"));
        errorResult.SetMessage("Location could not be deleted");

        try
        {
            // Check if location exists
            var location = await _locationRepository.GetByCodeAsync(new LocationCode(command.Code), cancellationToken);
            if (location is null)
            {
                var notFoundResult = new Result<bool>(false, false, new Error(errorCode, "Location not found"));
                notFoundResult.SetMessage("Location not found");
                return notFoundResult;
            }

            // Delete location
            await _locationRepository.DeleteAsync(new LocationCode(command.Code), cancellationToken);
            // Commits through the shared unit of work after the repository delete, and the success
            // result is built only if this returns without throwing.
            await _unitOfWork.SaveChangesAsync(cancellationToken);

            // On success, true is passed as both the value and the success flag.
            var result = new Result<bool>(true, true, new Error("", ""));
            result.SetMessage("Location was deleted successfully");
            return result;
        }
        catch (Exception ex)
        {
            // Any exception from the lookup, delete or save becomes a failed result whose error
            // text and message are both the exception message.
            var failureResult = new Result<bool>(false, false, new Error(errorCode, ex.Message));
            failureResult.SetMessage(ex.Message);
            return failureResult;
        }
    }
}
