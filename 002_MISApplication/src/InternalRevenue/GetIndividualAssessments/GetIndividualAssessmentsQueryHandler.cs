/*
 * Returns assessment details for one revenue office over a date range, limited to the caller's
 * agency and location codes. The handler passes the query's office and dates, plus the codes from
 * the user context, to the revenue service by name. It wraps the awaited result as a success.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Application.InternalRevenue.GetIndividualAssessments;

internal class GetIndividualAssessmentsQueryHandler : IQueryHandler<GetIndividualAssessmentsQuery, IEnumerable<AssessmentDetailDto>>
{
    private readonly IInternalRevenueService _internalRevenueService;
    private readonly IUserContext _userContext;

    public GetIndividualAssessmentsQueryHandler(IInternalRevenueService internalRevenueService, IUserContext userContext)
    {
        _internalRevenueService = internalRevenueService;
        _userContext = userContext;
    }

    public async Task<Result<IEnumerable<AssessmentDetailDto>>> Handle(GetIndividualAssessmentsQuery query, CancellationToken cancellationToken)
    {
        var errorCode = "Assessments.GetIndividualAssessments";
        // These reads come before the try block, so a failure here is thrown to the caller instead
        // of being turned into a failed Result.
        var userAgencies = _userContext.UserAgencyCodes();
        var userLocations = _userContext.UserLocationCodes();

        try
        {
            return new Result<IEnumerable<AssessmentDetailDto>>(
                await _internalRevenueService.GetIndividualAssessmentsAsync(
                    revenueOfficeId: query.RevenueOfficeId,
                    startDate: query.StartDate,
                    endDate: query.EndDate,
                    agencyCodes: userAgencies,
                    agencyLocations: userLocations),
                true,
                new Error(string.Empty, string.Empty));
        }
        catch (Exception e)
        {
            // Any exception from the service gives a failure with no value, this handler's error
            // code and the exception's message.
            return new Result<IEnumerable<AssessmentDetailDto>>(null, false, new Error(errorCode, e.Message));
        }
    }
}
