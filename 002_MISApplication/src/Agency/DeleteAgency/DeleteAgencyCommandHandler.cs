/*
 * Deletes an agency by code. It looks the agency up first and returns an "Agency not found"
 * failure when it is absent; otherwise it deletes by code and commits through the unit of work.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Agency;

namespace MIS.Application.Agency.DeleteAgency;

internal sealed class DeleteAgencyCommandHandler(
    IAgencyRepository agencyRepository,
    IUnitOfWork unitOfWork)
    : ICommandHandler<DeleteAgencyCommand, bool>
{
    public async Task<Result<bool>> Handle(
        DeleteAgencyCommand request,
        CancellationToken cancellationToken)
    {
        try
        {
            var agencyCode = new AgencyCode(request.Code);
            var agency = await agencyRepository.GetByCodeAsync(agencyCode, cancellationToken);

            if (agency is null)
            {
                return Result.Failure<bool>(new Error("Agency.Delete", "Agency not found"));
            }

            // Deletion goes by code, not by the fetched entity; the lookup above only guards the
            // not-found case.
            await agencyRepository.DeleteAsync(agencyCode, cancellationToken);
            await unitOfWork.SaveChangesAsync(cancellationToken);

            return Result.Success(true);
        }
        catch (Exception ex)
        {
            // This also catches anything thrown while building the AgencyCode.
            return Result.Failure<bool>(new Error("Agency.Delete", ex.Message));
        }
    }
}
