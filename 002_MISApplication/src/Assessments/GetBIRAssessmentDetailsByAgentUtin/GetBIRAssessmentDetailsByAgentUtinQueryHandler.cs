/*
 * Fetches BIR assessment details for one agent UTIN over a date range, limited to the caller's
 * agency and location codes. The handler pulls both code arrays from the user context, hands them
 * with the UTIN and dates to the assessment service, and wraps the reply in a Result with a
 * message. Exceptions from the service or user context become a failed Result carrying the
 * exception text.
 */
using MIS.Domain.Abstractions;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Assessments.Assessment.DTOs;
using MIS.Application.Abstractions.Authentication;

namespace MIS.Application.Assessments.GetBIRAssessmentDetailsByAgentUtin;

internal class GetBIRAssessmentDetailsByAgentUtinQueryHandler : IQueryHandler<GetBIRAssessmentDetailsByAgentUtinQuery, IEnumerable<AssessmentDetailDto>>
{
    private readonly IAssessmentService _assessmentService;
    private readonly IUserContext _userContext;
    public GetBIRAssessmentDetailsByAgentUtinQueryHandler(IAssessmentService assessmentService,IUserContext userContext)
    {
        _assessmentService = assessmentService;
        _userContext = userContext;
    }
    public async Task<Result<IEnumerable<AssessmentDetailDto>>> Handle(GetBIRAssessmentDetailsByAgentUtinQuery query, CancellationToken cancellationToken)
    {
        // Used only on the failure path, as the Error code beside the exception message.
        var errorCode = "Assessment.GetBIRAssessmentDetailsByAgentUtin";
        Result<IEnumerable<AssessmentDetailDto>> result;

        try
        {
            string[] userAgencyCodes = _userContext.UserAgencyCodes();
            string[] userLocationCodes = _userContext.UserLocationCodes();
            var response = await _assessmentService.GetBIRAssessmentDetailsByAgentUtinAsync(query.AgentUtin, query.DateFrom, query.DateTo, userAgencyCodes, userLocationCodes);

            // A null or empty reply is still reported as success, with its own message and
            // possibly null data.
            if (response == null || !response.Any())
            {
                result = new Result<IEnumerable<AssessmentDetailDto>>(response, true, new Error("", ""));
                result.SetMessage("No BIR assessment details found.");
                return result;
            }

            result = new Result<IEnumerable<AssessmentDetailDto>>(response, true, new Error("", ""));
            result.SetMessage("BIR assessment details retrieved successfully.");
        }
        catch (Exception ex)
        {
            // The exception message becomes both the Error description and the Result message, so
            // callers see the raw text.
            result = new Result<IEnumerable<AssessmentDetailDto>>(null, false, new Error(errorCode, ex.Message));
            result.SetMessage(ex.Message);
        }

        return result;
    }
}
