/*
 * Returns payer-level assessment details for one revenue office over a date range, scoped by the
 * caller's agency and location codes. Handle gathers both code sets from the user context and
 * hands them, with RevenueOfficeId, DateFrom and DateTo, to the assessment service. It wraps the
 * returned list in a Result that carries a message. Query fields are not checked here; the
 * validator for this query holds those rules.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Application.Assessments.GetMDAAssessmentPayerDetailsByRevenueOfficeId;

internal class GetMDAAssessmentPayerDetailsByRevenueOfficeIdQueryHandler : IQueryHandler<GetMDAAssessmentPayerDetailsByRevenueOfficeIdQuery, IEnumerable<AssessmentPayerDetailDto>>
{
    private readonly IAssessmentService _assessmentService;
    private readonly IUserContext _userContext;

    public GetMDAAssessmentPayerDetailsByRevenueOfficeIdQueryHandler(
        IAssessmentService assessmentService,
        IUserContext userContext)
    {
        _assessmentService = assessmentService;
        _userContext = userContext;
    }

    public async Task<Result<IEnumerable<AssessmentPayerDetailDto>>> Handle(GetMDAAssessmentPayerDetailsByRevenueOfficeIdQuery query, CancellationToken cancellationToken)
    {
        string errorKC = "Assessment.GetMDAAssessmentPayerDetails";
        Result<IEnumerable<AssessmentPayerDetailDto>> result;

        try
        {
            // Both code arrays reach the service unchanged, so the service, not this handler,
            // decides how they narrow the rows.
            var userAgencyCodes = _userContext.UserAgencyCodes();
            string[] mdaCodes = userAgencyCodes;
            var userLocationCodes = _userContext.UserLocationCodes();
            string[] revenueOfficeCodes = userLocationCodes;
            
            var payerDetails = await _assessmentService.GetMDAAssessmentPayerDetailsByRevenueOfficeIdAsync(query.RevenueOfficeId, query.DateFrom, query.DateTo, mdaCodes, revenueOfficeCodes);

            // An empty list still counts as success, with its own message; only an exception
            // produces a failure.
            if (payerDetails is null || !payerDetails.Any())
            {
                result = new Result<IEnumerable<AssessmentPayerDetailDto>>(payerDetails, true, new Error("", ""));
                result.SetMessage("No MDA payer details found.");
                return result;
            }
        
            result = new Result<IEnumerable<AssessmentPayerDetailDto>>(payerDetails, true, new Error("", ""));
            result.SetMessage("MDA assessment payer details retrieved successfully.");
        }
        catch (Exception ex)
        {
            // errorKC names this operation in the Error, and the raw exception message also
            // becomes the result message.
            result = new Result<IEnumerable<AssessmentPayerDetailDto>>(null, false, new Error(errorKC, ex.Message));
            result.SetMessage(ex.Message);
        }

        return result;
    }
}
