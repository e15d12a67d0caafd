/*
 * Applies a partial update to a location found by its code. The name is replaced only when the
 * command supplies one, and the active flag is passed on as given. The changed entity is committed
 * through the unit of work and then mapped to a LocationResponse. A missing location returns a
 * not-found failure, and any exception returns a failure with its message, both under code
 * Location.Update.
 */
namespace MIS.Application.Location.UpdateLocation;

using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Agency;
using System.Threading;
using System.Threading.Tasks;

internal sealed class UpdateLocationCommandHandler
    : ICommandHandler<UpdateLocationCommand, LocationResponse>
{
    private readonly ILocationRepository _locationRepository;
    private readonly IUnitOfWork _unitOfWork;

    public UpdateLocationCommandHandler(
        ILocationRepository locationRepository,
        IUnitOfWork unitOfWork)
    {
        _locationRepository = locationRepository;
        _unitOfWork = unitOfWork;
    }

    public async Task<Result<LocationResponse>> Handle(UpdateLocationCommand command, CancellationToken cancellationToken)
    {
        var errorCode = "Location.Update";
        var errorResult = new Result<LocationResponse>(default, false, new Error(errorCode, "Location could not be updated"));
        errorResult.SetMessage("Location could not be updated");

        try
        {
            // Ensure location exists
            var location = await _locationRepository.GetByCodeAsync(new LocationCode(command.Code), cancellationToken);
            if (location is null)
            {
                var notFoundResult = new Result<LocationResponse>(default, false, new Error(errorCode, "Location not found"));
                notFoundResult.SetMessage("Location not found");
                return notFoundResult;
            }

            // Update domain entity
            location.Update(
                name: command.Name is not null ? new LocationName(command.Name) : null,
                isActive: command.IsActive,
                performedBy: null,
                dateTime: null
            );

            // Persist changes
            await _unitOfWork.SaveChangesAsync(cancellationToken);

            // The response is built from the same entity instance that was just updated and saved,
            // so it reflects the values applied above.
            var successResult = new Result<LocationResponse>(new LocationResponse(location), true, new Error("", ""));
            successResult.SetMessage("Location was updated successfully");
            return successResult;
        }
        catch (Exception ex)
        {
            var failureResult = new Result<LocationResponse>(default, false, new Error(errorCode, ex.Message));
            failureResult.SetMessage(ex.Message);
            return failureResult;
        }
    }
}
