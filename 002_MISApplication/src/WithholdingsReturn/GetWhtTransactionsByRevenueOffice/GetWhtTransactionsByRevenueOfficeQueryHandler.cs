/*
 * Fetches withholding summary transactions for a date range by passing the query's start and end
 * dates to the withholding return service. The returned sequence is wrapped in a successful Result
 * with a fixed message. If the service throws, the exception text becomes both the error
 * description and the Result message, and a failed Result with no value is returned.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.WithholdingReturn;

namespace MIS.Application.WithholdingsReturn.GetWhtTransactionsByRevenueOffice;

internal class GetWhtTransactionsByRevenueOfficeQueryHandler : IQueryHandler<GetWhtTransactionsByRevenueOfficeQuery, IEnumerable<WithholdingSummaryTransactionDto>>
{
    private readonly IWithholdingReturnService _withholdingReturnService;

    public GetWhtTransactionsByRevenueOfficeQueryHandler(
        IWithholdingReturnService withholdingReturnService)
    {
        _withholdingReturnService = withholdingReturnService;
    }

    public async Task<Result<IEnumerable<WithholdingSummaryTransactionDto>>> Handle(GetWhtTransactionsByRevenueOfficeQuery query, CancellationToken cancellationToken)
    {
        var errorCode = "WithholdingReturn.GetTransactionsByRevenueOffice";
        var response = new Result<IEnumerable<WithholdingSummaryTransactionDto>>(
            null, false, new Error(errorCode, "Unable to retrieve withholding transactions"));

        try
        {
            // The service call is awaited inside the constructor argument, so a thrown exception
            // skips this assignment and control goes straight to the catch block.
            response = new Result<IEnumerable<WithholdingSummaryTransactionDto>>(
                await _withholdingReturnService.GetWhtTransactionsByRevenueOfficeAsync(query.StartDate, query.EndDate),
                true, new Error("", ""));
            response.SetMessage("Withholding transactions retrieved successfully");
        }
        catch (Exception ex)
        {
            response = new Result<IEnumerable<WithholdingSummaryTransactionDto>>(
                null, false, new Error(errorCode, ex.Message));
            response.SetMessage(ex.Message);
        }

        return response;
    }
}
