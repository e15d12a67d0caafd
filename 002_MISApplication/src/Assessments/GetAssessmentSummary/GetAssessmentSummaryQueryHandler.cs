/*
 * Answers an overall assessment summary query by passing the query's start and end dates and the
 * current user's agency and location codes to the assessment service. It then wraps the single
 * summary object the service returns in a Result with a message. A null summary still yields
 * success, and any exception yields a failed Result carrying the exception text.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Application.Assessments.GetAssessmentSummary;

internal class GetAssessmentSummaryQueryHandler : IQueryHandler<GetAssessmentSummaryQuery, AssessmentSummaryDto>
{
    private readonly IAssessmentService _assessmentService;
    private readonly IUserContext _userContext;

    public GetAssessmentSummaryQueryHandler(
        IAssessmentService assessmentService,
        IUserContext userContext)
    {
        _assessmentService = assessmentService;
        _userContext = userContext;
    }

    public async Task<Result<AssessmentSummaryDto>> Handle(
        GetAssessmentSummaryQuery query,
        CancellationToken cancellationToken)
    {
        Result<AssessmentSummaryDto> res = new(default!, false, new Error(ERROR_CODE, "Unable to retrieve assessment summary"));
        try
        {
            var data = await _assessmentService.GetAssessmentSummaryAsync(
                query.StartDate,
                query.EndDate,
                _userContext.UserAgencyCodes(),
                _userContext.UserLocationCodes()
            );

            // Unlike the revenue-office handler, there is no emptiness check, because a single
            // object comes back. A null object is reported as success with a no-data message.
            if (data == null)
            {
                res = new Result<AssessmentSummaryDto>(data!, true, new Error(string.Empty, string.Empty));
                res.SetMessage("No assessment summary data found for the specified date range.");
                return res;
            }

            res = new Result<AssessmentSummaryDto>(data, true, new Error(string.Empty, string.Empty));
            res.SetMessage("Assessment summary retrieved successfully");
        }
        catch (Exception ex)
        {
            res = new Result<AssessmentSummaryDto>(default!, false, new Error(ERROR_CODE, ex.Message));
            res.SetMessage(ex.Message);
        }
        return res;
    }

    /// <summary>
    /// Error code attached to every failed Result this handler builds.
    /// </summary>
    private const string ERROR_CODE = "Assessment.GetSummary";
}
