/*
 * Creates a location from a command, stamping it with the current user's id and the UTC time,
 * saves it, and then reads it back by code to build the response. If the save reports at least one
 * written row and the reread finds the location, the result is successful and holds it. If the
 * save writes no rows, or the reread returns nothing, the result is still marked successful but
 * has no value, and its message says retrieval failed. Exceptions from building, saving or reading
 * become a failed result whose message is the exception text.
 */
using MediatR;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Agency;

namespace MIS.Application.Location.CreateLocation;

internal sealed class CreateLocationCommandHandler : ICommandHandler<CreateLocationCommand, LocationResponse>
{
    private readonly ILocationRepository _locationRepository;
    private readonly IUnitOfWork _unitOfWork;
    private readonly IUserContext _userContext;

    public CreateLocationCommandHandler(ILocationRepository locationRepository,
       IUnitOfWork unitOfWork, IUserContext userContext)
    {
        _locationRepository = locationRepository;
        _unitOfWork = unitOfWork;
        _userContext = userContext;
    }

    public async Task<Result<LocationResponse>> Handle(CreateLocationCommand command, CancellationToken cancellationToken)
    {
        string errorCode = "Location.CreateLocation";
        Result<LocationResponse> result = new(null, false, new(errorCode, "Location could not be created"));
        result.SetMessage("Location could not be created");

        try
        {
            var location =
             new Domain.Agency.Location(new LocationCode(command.Code), new LocationName(command!.Name),
             command.IsActive, _userContext.UserId.ToString(), DateTime.UtcNow);

            await _locationRepository.AddAsync(location, cancellationToken);
            // Success here means the save wrote at least one row; a count of zero skips the reread
            // entirely.
            var isSuccess = await _unitOfWork.SaveChangesAsync(cancellationToken) > 0;
            if (isSuccess)
            {
                // Rereads by code, so the response is built from what the repository returns for
                // that code rather than from the object just added.
                location = await _locationRepository.GetByCodeAsync(new LocationCode(command.Code), cancellationToken);

                if (location != null)
                {
                    result = new(new(location), true, new("", ""));
                    result.SetMessage("Location was created successfully");

                    return result;
                }
            }

            result = new(null, true, new(errorCode, "Location not available"));
            result.SetMessage("Location was created but could not be retrieved this moment");

            return result;
        }
        catch (Exception ex)
        {
            result = new(null, false, new(errorCode, ex.Message));
            result.SetMessage(ex.Message);
        }
        return result;
    }
}
