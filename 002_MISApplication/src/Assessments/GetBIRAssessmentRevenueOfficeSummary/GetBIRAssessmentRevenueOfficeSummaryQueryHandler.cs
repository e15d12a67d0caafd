/*
 * Fetches BIR assessment summary rows per revenue office for a date range, limited to the caller's
 * agency and location codes from the user context. The handler sends the query dates and both code
 * arrays to the assessment service, then wraps the sequence in a Result. A null or empty sequence
 * still counts as success and gets a "no data" message. Any exception from the user context or the
 * service becomes a failed Result with a null value and the exception message.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Application.Assessments.GetBIRAssessmentRevenueOfficeSummary;

internal class GetBIRAssessmentRevenueOfficeSummaryQueryHandler : IQueryHandler<GetBIRAssessmentRevenueOfficeSummaryQuery, IEnumerable<AssessmentRevenueOfficeSummaryDto>>
{
    private readonly IAssessmentService _assessmentService;
    private readonly IUserContext _userContext;

    public GetBIRAssessmentRevenueOfficeSummaryQueryHandler(IAssessmentService assessmentService, IUserContext userContext)
    {
        _assessmentService = assessmentService;
        _userContext = userContext;
    }

    public async Task<Result<IEnumerable<AssessmentRevenueOfficeSummaryDto>>> Handle(GetBIRAssessmentRevenueOfficeSummaryQuery query, CancellationToken cancellationToken)
    {
        string errorCode = "Assessment.GetBIRRevenueOfficeSummary";
        try
        {
            // The codes are read per request, so the service only sees the current user's scope.
            string[] userAgencyCodes = _userContext.UserAgencyCodes();
            string[] userLocationCodes = _userContext.UserLocationCodes();
            IEnumerable<AssessmentRevenueOfficeSummaryDto> assessmentSummary = await _assessmentService.GetBIRAssessmentRevenueOfficeSummaryAsync(query.DateFrom, query.DateTo, userAgencyCodes, userLocationCodes);

            // The null check short-circuits before Any(). Both branches pass the sequence through
            // unchanged, so a success Result may hold null.
            if (assessmentSummary == null || !assessmentSummary.Any())
            {
                var noDataResult = new Result<IEnumerable<AssessmentRevenueOfficeSummaryDto>>(assessmentSummary, true, new Error("", ""));
                noDataResult.SetMessage("No BIR revenue office summary data found.");
                return noDataResult;
            }
            var result = new Result<IEnumerable<AssessmentRevenueOfficeSummaryDto>>(assessmentSummary, true, new Error("", ""));
            result.SetMessage("BIR assessment revenue office summary retrieved successfully.");
            return result;
        }
        catch (Exception ex)
        {
            // In case of an exception, return null and error message
            var failureResult = new Result<IEnumerable<AssessmentRevenueOfficeSummaryDto>>(null, false, new Error(errorCode, ex.Message));
            failureResult.SetMessage(ex.Message);
            return failureResult;
        }
    }
}
