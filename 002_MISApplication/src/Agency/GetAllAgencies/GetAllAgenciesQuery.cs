/*
 * Declares a parameterless query for all agencies and its handler. The handler loads every agency
 * from the collection agency repository and projects each one's code and name into an
 * AgencyResponse list. The result is built directly with a success flag and an empty error. An
 * exception yields an "Agency.GetAll" failure with a null value and the exception's message.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Collections.Collection;

namespace MIS.Application.Agency.GetAllAgencies;

public sealed record GetAllAgenciesQuery() : IQuery<IEnumerable<AgencyResponse>>;

public class GetAllAgenciesQueryHandler(ICollectionAgencyRepository agencyRepository) : IQueryHandler<GetAllAgenciesQuery, IEnumerable<AgencyResponse>>
{
    public async Task<Result<IEnumerable<AgencyResponse>>> Handle(GetAllAgenciesQuery request, CancellationToken cancellationToken)
    {
        try
        {
            var agencies = await agencyRepository.GetAllAsync();
            // ToList runs the projection inside the try, so mapping errors are caught here rather
            // than later, when the caller enumerates the list.
            var agenciesResponse =
            new Result<IEnumerable<AgencyResponse>>(agencies.Select(a => new AgencyResponse
            {
                Code = a.AgencyCode,
                Name = a.AgencyName,
            }).ToList(), true, new Error("", ""));
            agenciesResponse.SetMessage(agenciesResponse.IsSuccess ? "Agencies retrieved successfully" : agenciesResponse.Error.Name);
            return agenciesResponse;
        }
        catch (Exception ex)
        {
            var result = new Result<IEnumerable<AgencyResponse>>(null, false, new Error("Agency.GetAll", ex.Message));
            result.SetMessage(ex.Message);
            return result;
        }
    }
}
