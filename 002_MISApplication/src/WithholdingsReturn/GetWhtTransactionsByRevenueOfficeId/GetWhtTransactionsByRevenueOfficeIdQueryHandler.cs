/*
 * Returns the withholding return records for one revenue office over a date range. The office ID
 * and both dates from the query go to the withholding return service, and the resulting sequence
 * is wrapped in a successful Result. Exceptions from the service are caught and reported as a
 * failed Result whose error and message both carry the exception text.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.WithholdingReturn;

namespace MIS.Application.WithholdingsReturn.GetWhtTransactionsByRevenueOfficeId;

internal class GetWhtTransactionsByRevenueOfficeIdQueryHandler : IQueryHandler<GetWhtTransactionsByRevenueOfficeIdQuery, IEnumerable<WithholdingReturnDto>>
{
    private readonly IWithholdingReturnService _withholdingReturnService;

    public GetWhtTransactionsByRevenueOfficeIdQueryHandler(
        IWithholdingReturnService withholdingReturnService)
    {
        _withholdingReturnService = withholdingReturnService;
    }

    public async Task<Result<IEnumerable<WithholdingReturnDto>>> Handle(GetWhtTransactionsByRevenueOfficeIdQuery query, CancellationToken cancellationToken)
    {
        var errorCode = "WithholdingReturn.GetTransactionsByRevenueOfficeId";
        var response = new Result<IEnumerable<WithholdingReturnDto>>(
            null, false, new Error(errorCode, "Unable to retrieve withholding transactions by revenue office ID"));

        try
        {
            response = new Result<IEnumerable<WithholdingReturnDto>>(
                await _withholdingReturnService.GetWhtTransactionsByRevenueOfficeIdAsync(query.RevenueOfficeId, query.StartDate, query.EndDate),
                true, new Error("", ""));
            response.SetMessage("Withholding transactions by revenue office ID retrieved successfully");
        }
        catch (Exception ex)
        {
            // No value is returned on failure, so callers read the error code and the exception
            // message instead.
            response = new Result<IEnumerable<WithholdingReturnDto>>(
                null, false, new Error(errorCode, ex.Message));
            response.SetMessage(ex.Message);
        }

        return response;
    }
}
