/*
 * Fetches assessment types for a date range, narrowed to the caller's agency and location codes,
 * and wraps the outcome in a Result. The handler reads both code arrays from the user context and
 * passes them with the query dates to the assessment service. Any exception from either dependency
 * is caught and returned as a failed Result instead of being thrown.
 */
using MIS.Domain.Abstractions;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Assessments.Assessment.DTOs;
using MIS.Application.Abstractions.Authentication;

namespace MIS.Application.Assessments.GetAssessmentTypes;

internal class GetAssessmentTypesQueryHandler : IQueryHandler<GetAssessmentTypesQuery, IEnumerable<AssessmentTypeDto>>
{
    private readonly IAssessmentService _assessmentService;
    private readonly IUserContext _userContext;

    public GetAssessmentTypesQueryHandler(IAssessmentService assessmentService, IUserContext userContext)
    {
        _assessmentService = assessmentService;
        _userContext = userContext;
    }

    public async Task<Result<IEnumerable<AssessmentTypeDto>>> Handle(GetAssessmentTypesQuery query, CancellationToken cancellationToken)
    {
        var errorCode = "Assessment.GetTypes";

        var result = new Result<IEnumerable<AssessmentTypeDto>>(null, false, new Error(errorCode, "Unable to retrieve assessment types"));

        try
        {
            // Both code lists come from the current user, so the same dates can yield different
            // rows for different callers.
            string[] userAgencyCodes = _userContext.UserAgencyCodes();
            string[] userLocationCodes = _userContext.UserLocationCodes();
            var response = await _assessmentService.GetAssessmentTypesAsync(query.StartDate, query.EndDate, userAgencyCodes, userLocationCodes);

            // A null or empty reply is still a success, with only a different message, and a null
            // reply is passed through as the data.
            if (response == null || !response.Any())
            {
                result = new Result<IEnumerable<AssessmentTypeDto>>(response, true, new Error("", ""));
                result.SetMessage("No assessment types data found for the specified date range.");
                return result;
            }

            result = new Result<IEnumerable<AssessmentTypeDto>>(response, true, new Error("", ""));
            result.SetMessage("Assessment types retrieved successfully");
        }
        catch (Exception ex)
        {
            result = new Result<IEnumerable<AssessmentTypeDto>>(null, false, new Error(errorCode, ex.Message));
            result.SetMessage(ex.Message);
        }

        return result;
    }
}
