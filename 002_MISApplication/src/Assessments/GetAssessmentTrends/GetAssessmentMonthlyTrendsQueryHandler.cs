/*
 * Builds the monthly trends comparison for a date range by passing the dates and the user
 * context's agency and location codes to the assessment service. The single result object is
 * wrapped in a Result with either a success or a no-data message. An exception from either source
 * becomes a failed Result carrying its message.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Application.Assessments.GetAssessmentTrends;

internal class GetAssessmentMonthlyTrendsQueryHandler
    : IQueryHandler<GetAssessmentMonthlyTrendsQuery, AssessmentMonthTrendsCompare>
{
    private readonly IAssessmentService _assessmentService;
    private readonly IUserContext _userContext;

    public GetAssessmentMonthlyTrendsQueryHandler(IAssessmentService assessmentService,IUserContext userContext)
    {
        _assessmentService = assessmentService;
        _userContext = userContext;
    }

    public async Task<Result<AssessmentMonthTrendsCompare>> Handle(
        GetAssessmentMonthlyTrendsQuery query,
        CancellationToken cancellationToken)
    {
        string errorCode = "Assessment.GetMonthlyTrends";
        var errorResponse = new Result<AssessmentMonthTrendsCompare>(
            null,
            false,
            new Error(errorCode, "Unable to retrieve assessment MonthlyTrends"));

        try
        {
                // The codes are read inside the try, so failures there are caught too.
                var userAgencyCodes = _userContext.UserAgencyCodes();
                var userlocationCodes = _userContext.UserLocationCodes();
                var assessmentMonthlyTrends = await _assessmentService.GetAssessmentMonthTrendsAsync(
                query.StartDate,
                query.EndDate,
                userAgencyCodes,
                userlocationCodes);

            // Only null counts as no data here, since the service returns one comparison object
            // rather than a list; the null is still returned as a successful value.
            if (assessmentMonthlyTrends == null)
            {
                var nullResult = new Result<AssessmentMonthTrendsCompare>(assessmentMonthlyTrends, true, new Error("", ""));
                nullResult.SetMessage("No assessment MonthlyTrends data found for the specified date range.");

                return nullResult;
            }

            var result = new Result<AssessmentMonthTrendsCompare>(assessmentMonthlyTrends, true, new Error("", ""));
            result.SetMessage("Assessment MonthlyTrends retrieved successfully");

            return result;
        }
        catch (Exception ex)
        {
            // The exception text fills both the error description and the message, replacing the
            // default description set above.
            errorResponse = new Result<AssessmentMonthTrendsCompare>(
                null,
                false,
                new Error(errorCode, ex.Message));
            errorResponse.SetMessage(ex.Message);

            return errorResponse;
        }
    }
}
