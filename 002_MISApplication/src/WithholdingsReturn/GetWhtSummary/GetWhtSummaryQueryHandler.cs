/*
 * Answers a withholding summary query by passing the query's start and end dates to the
 * withholding return service and wrapping the returned summary in a successful Result with a fixed
 * message. Any exception from the service is caught and turned into a failed Result with no value,
 * whose error and message both carry the exception text, so callers get an outcome object instead
 * of an exception.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.WithholdingReturn;

namespace MIS.Application.WithholdingsReturn.GetWhtSummary;

internal class GetWhtSummaryQueryHandler : IQueryHandler<GetWhtSummaryQuery, WithholdingSummaryDto>
{
    private readonly IWithholdingReturnService _withholdingReturnService;

    public GetWhtSummaryQueryHandler(
        IWithholdingReturnService withholdingReturnService)
    {
        _withholdingReturnService = withholdingReturnService;
    }

    public async Task<Result<WithholdingSummaryDto>> Handle(GetWhtSummaryQuery query, CancellationToken cancellationToken)
    {
        // The initial failure Result and the catch block both use this code, so a failure reports
        // the same code either way.
        var errorCode = "WithholdingReturn.GetSummary";
        var response = new Result<WithholdingSummaryDto>(
            null, false, new Error(errorCode, "Unable to retrieve withholding summary"));

        try
        {
            response = new Result<WithholdingSummaryDto>(
                await _withholdingReturnService.GetWhtSummaryAsync(query.StartDate, query.EndDate),
                true, new Error("", ""));
            response.SetMessage("Withholding summary retrieved successfully");
        }
        catch (Exception ex)
        {
            response = new Result<WithholdingSummaryDto>(
                null, false, new Error(errorCode, ex.Message));
            response.SetMessage(ex.Message);
        }

        return response;
    }
}
