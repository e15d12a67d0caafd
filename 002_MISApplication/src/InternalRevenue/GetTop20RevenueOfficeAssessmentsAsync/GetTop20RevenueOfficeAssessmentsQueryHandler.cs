/*
 * Returns revenue-office assessment summaries for a date range, limited to the current user's
 * agency and location codes. The handler gathers the user's codes and forwards them, with the
 * dates and the query's OrderBy, to the internal revenue service. It passes the service's sequence
 * through unchanged, so the number of rows and the meaning of OrderBy are settled by the service.
 * Exceptions become a failed result with the error code and message.
 */
using MediatR;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Application.InternalRevenue.GetTop20RevenueOfficeAssessmentsAsync;

internal class GetTop20RevenueOfficeAssessmentsQueryHandler : IQueryHandler<GetTop20RevenueOfficeAssessmentsQuery, IEnumerable<AssessmentRevenueOfficeSummaryDto?>>
{
    private readonly IInternalRevenueService _internalRevenueService;
    private readonly IUserContext _userContext;


    public GetTop20RevenueOfficeAssessmentsQueryHandler(IInternalRevenueService internalRevenueService, IUserContext userContext)
    {
        _internalRevenueService = internalRevenueService;
        _userContext = userContext;
    }

    public async Task<Result<IEnumerable<AssessmentRevenueOfficeSummaryDto?>>> Handle(GetTop20RevenueOfficeAssessmentsQuery query, CancellationToken cancellationToken)
    {
        string errorCode = "Assessments.GetTop20RevenueOfficeAssessments";
        var userAgencyCodes = _userContext.UserAgencyCodes();
        var userLocationCodes = _userContext.UserLocationCodes();

        try
        {
            var top20 = await _internalRevenueService.GetTop20RevenueOfficeAssessmentsAsync(query.StartDate, query.EndDate, userAgencyCodes, userLocationCodes, query.OrderBy);

            return new(top20, true, new("", ""));

        }
        catch (Exception ex)
        {
            return new(null, false, new(errorCode, ex.Message));
        }
    }
}
