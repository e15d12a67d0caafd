/*
 * Answers a revenue-office summary query by asking the assessment service for rows in the query's
 * date range, filtered to the agency and location codes the current user context supplies. The
 * service result is wrapped in a Result with a message. A null or empty set still counts as
 * success, and any exception is caught and turned into a failed Result carrying the exception
 * message.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Application.Assessments.GetAssessmentRevenueOffice;

internal class GetAssessmentRevenueOfficeSummaryQueryHandler : IQueryHandler<GetAssessmentRevenueOfficeSummaryQuery, IEnumerable<AssessmentRevenueOfficeSummaryDto>>
{
    private readonly IAssessmentService _assessmentService;
    private readonly IUserContext _userContext;

    public GetAssessmentRevenueOfficeSummaryQueryHandler(
        IAssessmentService assessmentService,
        IUserContext userContext)
    {
        _assessmentService = assessmentService;
        _userContext = userContext;
    }

    public async Task<Result<IEnumerable<AssessmentRevenueOfficeSummaryDto>>> Handle(
        GetAssessmentRevenueOfficeSummaryQuery query,
        CancellationToken cancellationToken)
    {
        Result<IEnumerable<AssessmentRevenueOfficeSummaryDto>> res =
            new(default!, false, new Error(ERROR_CODE, "Unable to retrieve assessment revenue office summary"));
        try
        {
            var data = await _assessmentService.GetAssessmentRevenueOfficeSummaryAsync(
                query.StartDate,
                query.EndDate,
                _userContext.UserAgencyCodes(),
                _userContext.UserLocationCodes()
            );

            // Null and empty both count as success here, and only the message differs. Callers
            // must check the data, not the success flag, to learn whether anything matched.
            if (data == null || !data.Any())
            {
                res = new Result<IEnumerable<AssessmentRevenueOfficeSummaryDto>>(data!, true, new Error(string.Empty, string.Empty));
                res.SetMessage("No revenue office summary data found for the specified date range.");
                return res;
            }

            res = new Result<IEnumerable<AssessmentRevenueOfficeSummaryDto>>(data, true, new Error(string.Empty, string.Empty));
            res.SetMessage("Assessment revenue office summary retrieved successfully");
        }
        catch (Exception ex)
        {
            // Because every exception is caught, the handler itself does not throw. The exception
            // text becomes both the error description and the message.
            res = new Result<IEnumerable<AssessmentRevenueOfficeSummaryDto>>(default!, false, new Error(ERROR_CODE, ex.Message));
            res.SetMessage(ex.Message);
        }
        return res;
    }

    private const string ERROR_CODE = "Assessment.GetRevenueOfficeSummary";
}
