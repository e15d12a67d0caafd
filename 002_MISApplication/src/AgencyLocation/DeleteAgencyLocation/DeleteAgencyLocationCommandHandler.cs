/*
 * Deletes an agency location found by its agency and location codes. It first loads the record,
 * and only when it exists asks the repository to delete by the same codes and commits through the
 * unit of work. A missing record is not a failure: the result has value false but a true success
 * flag, with a not-found error and message. Exceptions become a failed result with value false and
 * the exception text.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Agency;

namespace MIS.Application.AgencyLocation.DeleteAgencyLocation;
internal sealed class DeleteAgencyLocationCommandHandler : ICommandHandler<DeleteAgencyLocationCommand, bool>
{
    private readonly IAgencyLocationRepository _agencyLocationRepository;
    private readonly IUnitOfWork _unitOfWork;

    public DeleteAgencyLocationCommandHandler(
        IAgencyLocationRepository agencyLocationRepository,
        IUnitOfWork unitOfWork)
    {
        _agencyLocationRepository = agencyLocationRepository;
        _unitOfWork = unitOfWork;
    }

    public async Task<Result<bool>> Handle(
        DeleteAgencyLocationCommand command,
        CancellationToken cancellationToken)
    {
        string errorCode = "AgencyLocation.Delete";

        try
        {
            var agencyLocation = await _agencyLocationRepository.GetByIdAsync(new AgencyCode(command.AgencyCode), new LocationCode(command.LocationCode));
            if (agencyLocation is null)
            {
                var msg = new Result<bool>(false, true, new Domain.Abstractions.Error(errorCode, "AgencyLocation not found"));
                msg.SetMessage("AgencyLocation not found");
                return msg;
            }

            // The codes are wrapped again here instead of passing the loaded entity, so the delete
            // goes by key.
            await _agencyLocationRepository.DeleteAsync(new AgencyCode(command.AgencyCode), new LocationCode(command.LocationCode));

            await _unitOfWork.SaveChangesAsync(cancellationToken);

            var success = new Result<bool>(true, true, new Domain.Abstractions.Error(string.Empty, string.Empty));
            success.SetMessage("AgencyLocation was deleted successfully");
            return success;
        }
        catch (Exception ex)
        {
            var failure = new Result<bool>(false, false, new Domain.Abstractions.Error(errorCode, ex.Message));
            failure.SetMessage(ex.Message);
            return failure;
        }
    }
}
