/*
 * Answers the payer details request by reading the caller's agency and location codes from the
 * user context and passing them, with the office id and dates, to the assessment service. Every
 * outcome is wrapped in a Result: found rows and a null or empty list both succeed, with different
 * messages, while any exception becomes a failed Result.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Application.Assessments.GetAssessmentPayerDetailsByRevenueOfficeId
{
    internal class GetAssessmentPayerDetailsByRevenueOfficeIdQueryHandler
        : IQueryHandler<GetAssessmentPayerDetailsByRevenueOfficeIdQuery, IEnumerable<AssessmentPayerDetailDto>>
    {
        private readonly IAssessmentService _assessmentService;
        private readonly IUserContext _userContext;

        public GetAssessmentPayerDetailsByRevenueOfficeIdQueryHandler(IAssessmentService assessmentService, IUserContext userContext)
        {
            _assessmentService = assessmentService;
            _userContext = userContext;
        }

       
        public async Task<Result<IEnumerable<AssessmentPayerDetailDto>>> Handle(
            GetAssessmentPayerDetailsByRevenueOfficeIdQuery query,
            CancellationToken cancellationToken)
        {
            string errorCode = "Assessment.GetPayerDetails";
            var errorResponse = new Result<IEnumerable<AssessmentPayerDetailDto>>(
                null,
                false,
                new Error(errorCode, "Unable to retrieve assessment payer details"));

            try
            {
                // Both code sets are read inside the try, so a failure in the user context also
                // lands in the catch below.
                var userAgencyCodes = _userContext.UserAgencyCodes();
                var userlocationCodes = _userContext.UserLocationCodes();
                var payerDetails = await _assessmentService.GetAssessmentPayerDetailsByRevenueOfficeIdAsync(
                    query.RevenueOfficeId,
                    query.StartDate,
                    query.EndDate,userAgencyCodes,userlocationCodes);

                    // An empty list counts as success, not failure: an office with no rows in the
                    // range yields a success flag of true, the service's list (or null) as value,
                    // and the no-data message.
                    if (payerDetails == null || !payerDetails.Any())
                    {
                        var nullResult = new Result<IEnumerable<AssessmentPayerDetailDto>>(payerDetails, true, new Error("", ""));
                        nullResult.SetMessage("No payer details found for the specified revenue office and date range.");

                        return nullResult;
                    }

                var result = new Result<IEnumerable<AssessmentPayerDetailDto>>(payerDetails, true, new Error("", ""));
                result.SetMessage("Assessment payer details retrieved successfully");

                return result;
            }
            catch (Exception ex)
            {
                // The value is null, the success flag false, and ex.Message fills both the error
                // description and the message, so callers see the raw exception text.
                errorResponse = new Result<IEnumerable<AssessmentPayerDetailDto>>(
                    null,
                    false,
                    new Error(errorCode, ex.Message));
                errorResponse.SetMessage(ex.Message);

                return errorResponse;
            }
        }
    }
}
