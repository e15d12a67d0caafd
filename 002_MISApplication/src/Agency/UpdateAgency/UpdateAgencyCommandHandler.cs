/*
 * Loads an agency by code, applies the new name and active flag through the entity's Update
 * method, then commits through the unit of work and returns the updated agency as a response. A
 * missing agency or any exception becomes an "Agency.Update" failure.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Agency;

namespace MIS.Application.Agency.UpdateAgency;

internal sealed class UpdateAgencyCommandHandler(
    IAgencyRepository agencyRepository,
    IUnitOfWork unitOfWork)
    : ICommandHandler<UpdateAgencyCommand, AgencyResponse>
{
    public async Task<Result<AgencyResponse>> Handle(
        UpdateAgencyCommand request,
        CancellationToken cancellationToken)
    {
        try
        {
            var agencyCode = new AgencyCode(request.Code);

            var agency = await agencyRepository.GetByCodeAsync(agencyCode, cancellationToken);

            if (agency is null)
            {
                return Result.Failure<AgencyResponse>(new Error("Agency.Update", "Agency not found"));
            }

            // The name is only built after the agency is found, so any exception from AgencyName
            // surfaces only for an existing code.
            var name = new AgencyName(request.Name);

            agency.Update(
                name,
                request.IsActive
            );

            // No repository write is called; SaveChangesAsync is the only step after the in-memory
            // Update.
            await unitOfWork.SaveChangesAsync(cancellationToken);

            return Result.Success(new AgencyResponse(agency));
        }
        catch (Exception ex)
        {
            return Result.Failure<AgencyResponse>(new Error("Agency.Update", ex.Message));
        }
    }
}
