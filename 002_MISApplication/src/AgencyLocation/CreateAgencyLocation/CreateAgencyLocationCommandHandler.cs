/*
 * Handles the create command by building an agency location from the command's agency and location
 * codes, adding it through the repository and then committing through the unit of work. Any
 * exception from building, adding or saving is caught and turned into a failed result that carries
 * the exception text as both error message and message. The caller always gets a result and never
 * an exception from this handler.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Agency;

namespace MIS.Application.AgencyLocation.CreateAgencyLocation;

internal sealed class CreateAgencyLocationCommandHandler
    : ICommandHandler<CreateAgencyLocationCommand, AgencyLocationResponse>
{
    private readonly IAgencyLocationRepository _agencyLocationRepository;
    private readonly IUnitOfWork _unitOfWork;

    public CreateAgencyLocationCommandHandler(
        IAgencyLocationRepository agencyLocationRepository,
        IUnitOfWork unitOfWork)
    {
        _agencyLocationRepository = agencyLocationRepository;
        _unitOfWork = unitOfWork;
    }

    public async Task<Result<AgencyLocationResponse>> Handle(
        CreateAgencyLocationCommand command,
        CancellationToken cancellationToken)
    {
        string errorCode = "AgencyLocation.Create";

        try
        {
            var agencyLocation = new Domain.Agency.AgencyLocation(
                new AgencyCode(command.AgencyCode),
                new LocationCode(command.LocationCode)
            );

            await _agencyLocationRepository.AddAsync(agencyLocation);
            await _unitOfWork.SaveChangesAsync(cancellationToken);

            // Success is marked by the true flag; the error passed alongside it has an empty code
            // and message.
            var success = new Result<AgencyLocationResponse>(new AgencyLocationResponse(agencyLocation), true, new Domain.Abstractions.Error(string.Empty, string.Empty));
            success.SetMessage("AgencyLocation was created successfully");
            return success;
        }
        catch (Exception ex)
        {
            var failure = new Result<AgencyLocationResponse>(null, false, new Domain.Abstractions.Error(errorCode, ex.Message));
            failure.SetMessage(ex.Message);
            return failure;
        }
    }
}
