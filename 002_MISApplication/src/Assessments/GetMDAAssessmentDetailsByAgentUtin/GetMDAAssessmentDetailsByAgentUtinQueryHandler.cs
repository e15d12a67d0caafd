/*
 * Answers a query for the assessment details of one agent UTIN over a date range, limited to the
 * caller's agencies and revenue offices. Handle reads the agency and location codes from the user
 * context and passes them with the query fields to the assessment service. It then wraps whatever
 * comes back in a Result with a message. A null or empty list is still reported as success; only a
 * thrown exception yields a failed Result.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Application.Assessments.GetMDAAssessmentDetailsByAgentUtin;

internal class GetMDAAssessmentDetailsByAgentUtinQueryHandler : IQueryHandler<GetMDAAssessmentDetailsByAgentUtinQuery, IEnumerable<AssessmentDetailDto>>
{
    private readonly IAssessmentService _assessmentService;
    private readonly IUserContext _userContext;

    public GetMDAAssessmentDetailsByAgentUtinQueryHandler(
        IAssessmentService assessmentService,
        IUserContext userContext)
    {
        _assessmentService = assessmentService;
        _userContext = userContext;
    }

    public async Task<Result<IEnumerable<AssessmentDetailDto>>> Handle(GetMDAAssessmentDetailsByAgentUtinQuery query, CancellationToken cancellationToken)
    {
        string errorKC = "Assessment.GetMDAAssessmentDetailsByAgentUtin";
        Result<IEnumerable<AssessmentDetailDto>> result;

        try
        {           
            var userAgencyCodes = _userContext.UserAgencyCodes();
            string[] mdaCodes = userAgencyCodes;
            var userLocationCodes = _userContext.UserLocationCodes();
            string[] revenueOfficeCodes = userLocationCodes;
            
            var branches = await _assessmentService.GetMDAAssessmentDetailsByAgentUtinAsync(query.AgentUtin, query.DateFrom, query.DateTo, mdaCodes, revenueOfficeCodes);

            // Null and empty both take this branch, so callers get a success flag of true with a
            // null or empty value, and only the message differs.
            if (branches is null || !branches.Any())
            {
                result = new Result<IEnumerable<AssessmentDetailDto>>(branches, true, new Error("", ""));
                result.SetMessage("No MDA assessment details found.");
                return result;
            }
        
            result = new Result<IEnumerable<AssessmentDetailDto>>(branches, true, new Error("", ""));
            result.SetMessage("MDA assessment details retrieved successfully.");
        }
        catch (Exception ex)
        {
            // Any exception from the user context or the service lands here; the Error pairs the
            // errorKC code with the exception text, and the value is null.
            result = new Result<IEnumerable<AssessmentDetailDto>>(null, false, new Error(errorKC, ex.Message));
            result.SetMessage(ex.Message);
        }

        return result;
    }
}
