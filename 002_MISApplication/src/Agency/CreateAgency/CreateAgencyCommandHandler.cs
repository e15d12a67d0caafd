/*
 * Creates an agency from the command, stamping the current user's id and the current UTC time,
 * then adds it through the repository and commits through the unit of work. Both outcomes return a
 * Result with a message set. Any exception thrown while building the value objects, adding or
 * saving becomes a failed result with a null value, the "Agency.Create" code and the exception's
 * message.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Agency;

namespace MIS.Application.Agency.CreateAgency;

internal sealed class CreateAgencyCommandHandler(
    IAgencyRepository agencyRepository,
    IUnitOfWork unitOfWork,
    IUserContext userContext)
    : ICommandHandler<CreateAgencyCommand, AgencyResponse>
{
    public async Task<Result<AgencyResponse>> Handle(
        CreateAgencyCommand request,
        CancellationToken cancellationToken)
    {
        string errorCode = "Agency.Create";

        try
        {
            // The request name is used twice here: wrapped as an AgencyName and passed again raw
            // as the last argument.
            var agency = new Domain.Agency.Agency(
                new AgencyCode(request.Code),
                new AgencyName(request.Name),
                request.IsActive,
                userContext.UserId.ToString(),
                DateTime.UtcNow,
                request.Name
            );

            await agencyRepository.AddAsync(agency, cancellationToken);
            await unitOfWork.SaveChangesAsync(cancellationToken);

            // A successful result still carries an Error, one with an empty code and message
            // rather than null.
            var agencyResponse = new Result<AgencyResponse>(new AgencyResponse(agency), true, new Error("", ""));
            agencyResponse.SetMessage("Agency created successfully");

            return agencyResponse;
        }
        catch (Exception ex)
        {
            var failure = new Result<AgencyResponse>(null, false, new Error(errorCode, ex.Message));
            failure.SetMessage(ex.Message);
            return failure;
        }
    }
}
