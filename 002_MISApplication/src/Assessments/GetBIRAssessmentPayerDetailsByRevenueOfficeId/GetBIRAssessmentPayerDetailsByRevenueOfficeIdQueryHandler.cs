/*
 * Fetches BIR assessment payer details for one revenue office and date range, limited to the
 * caller's agency and location codes from the user context. The handler passes the query's office
 * id and dates, plus those code arrays, to the assessment service. It then wraps the returned
 * sequence in a Result whose message says whether any rows came back. Any exception from the user
 * context or the service becomes a failed Result carrying the exception message.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Application.Assessments.GetBIRAssessmentPayerDetailsByRevenueOfficeId;

internal class GetBIRAssessmentPayerDetailsByRevenueOfficeIdQueryHandler : IQueryHandler<GetBIRAssessmentPayerDetailsByRevenueOfficeIdQuery, IEnumerable<AssessmentPayerDetailDto>>
{
    private readonly IAssessmentService _assessmentService;
    private readonly IUserContext _userContext;

    public GetBIRAssessmentPayerDetailsByRevenueOfficeIdQueryHandler(IAssessmentService assessmentService, IUserContext userContext)
    {
        _assessmentService = assessmentService;
        _userContext = userContext;
    }

    public async Task<Result<IEnumerable<AssessmentPayerDetailDto>>> Handle(GetBIRAssessmentPayerDetailsByRevenueOfficeIdQuery query, CancellationToken cancellationToken)
    {
        // Used only in the catch block, to tag the failure Error.
        string errorCode = "Assessment.GetBIRAssessmentPayerDetails";
        try
        {
            // The codes are read on every call, so each request is filtered by the current user's
            // scope.
            string[] userAgencyCodes = _userContext.UserAgencyCodes();
            string[] userLocationCodes = _userContext.UserLocationCodes();
            IEnumerable<AssessmentPayerDetailDto> assessmentDetails = await _assessmentService.GetBIRAssessmentPayerDetailsByRevenueOfficeIdAsync(query.RevenueOfficeId, query.DateFrom, query.DateTo, userAgencyCodes, userLocationCodes);

            // The null check comes first so Any() is never called on null. A null or empty
            // sequence still returns success, with only the message differing.
            if (assessmentDetails == null || !assessmentDetails.Any())
            {
                var noDataResult = new Result<IEnumerable<AssessmentPayerDetailDto>>(assessmentDetails, true, new Error("", ""));
                noDataResult.SetMessage("No BIR payer details found.");
                return noDataResult;
            }
            var result = new Result<IEnumerable<AssessmentPayerDetailDto>>(assessmentDetails, true, new Error("", ""));
            result.SetMessage("BIR assessment payer details retrieved successfully.");
            return result;
        }
        catch (Exception ex)
        {
            // In case of an exception, return null and error message
            var failureResult = new Result<IEnumerable<AssessmentPayerDetailDto>>(null, false, new Error(errorCode, ex.Message));
            failureResult.SetMessage(ex.Message);
            return failureResult;
        }
    }
}
