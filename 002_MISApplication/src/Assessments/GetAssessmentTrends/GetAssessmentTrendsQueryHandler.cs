/*
 * Fetches assessment trend rows for a date range, passing the caller's agency and location codes
 * from the user context to the assessment service alongside the dates. The list comes back wrapped
 * in a Result whose message tells a found list apart from a null or empty one, while exceptions
 * become a failed Result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Application.Assessments.GetAssessmentTrends;

internal class GetAssessmentTrendsQueryHandler
    : IQueryHandler<GetAssessmentTrendsQuery, IEnumerable<AssessmentTrendDto>>
{
    private readonly IAssessmentService _assessmentService;
    private readonly IUserContext _userContext;

    public GetAssessmentTrendsQueryHandler(IAssessmentService assessmentService,IUserContext userContext)
    {
        _assessmentService = assessmentService;
        _userContext = userContext;
    }

    public async Task<Result<IEnumerable<AssessmentTrendDto>>> Handle(
        GetAssessmentTrendsQuery query,
        CancellationToken cancellationToken)
    {
        string errorCode = "Assessment.GetTrends";
        var errorResponse = new Result<IEnumerable<AssessmentTrendDto>>(
            null,
            false,
            new Error(errorCode, "Unable to retrieve assessment trends"));

        try
        {
                // These are read inside the try, so a user context that throws is also turned into
                // the failed Result below.
                var userAgencyCodes = _userContext.UserAgencyCodes();
                var userlocationCodes = _userContext.UserLocationCodes();
                var assessmentTrends = await _assessmentService.GetAssessmentTrendsAsync(
                query.StartDate,
                query.EndDate,userAgencyCodes,userlocationCodes);

            // Any() runs only after the null test, which short-circuits; an empty list yields a
            // success flag of true, the empty list as value and the no-data message.
            if (assessmentTrends == null || !assessmentTrends.Any())
            {
                var nullResult = new Result<IEnumerable<AssessmentTrendDto>>(assessmentTrends, true, new Error("", ""));
                nullResult.SetMessage("No assessment trends data found for the specified date range.");

                return nullResult;
            }

            var result = new Result<IEnumerable<AssessmentTrendDto>>(assessmentTrends, true, new Error("", ""));
            result.SetMessage("Assessment trends retrieved successfully");

            return result;
        }
        catch (Exception ex)
        {
            // The failure carries a null value and the exception text as both the error
            // description and the message.
            errorResponse = new Result<IEnumerable<AssessmentTrendDto>>(
                null,
                false,
                new Error(errorCode, ex.Message));
            errorResponse.SetMessage(ex.Message);

            return errorResponse;
        }
    }
}
