/*
 * Fetches all tax payers through the tax return service in a single call and wraps the outcome in
 * a Result. If the call returns, the result is a success carrying the response and a fixed
 * message. If anything in the try block throws, the result becomes a failure under the code
 * "TaxPayer.GetAll".
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetAll;

internal class GetAllTaxPayersQueryHandler(ITaxReturnService taxReturnService)
    : IQueryHandler<GetAllTaxPayersQuery, IEnumerable<TaxReturnDto>>
{
    public async Task<Result<IEnumerable<TaxReturnDto>>> Handle(GetAllTaxPayersQuery query, CancellationToken cancellationToken)
    {
        const string errorCode = "TaxPayer.GetAll";
        var result = Result.Failure<IEnumerable<TaxReturnDto>>(new Error(errorCode, "Unable to retrieve tax payers"));
        try
        {
            var response = await taxReturnService.GetAllTaxPayersAsync();
            result = new Result<IEnumerable<TaxReturnDto>>(response, true, new Error("", ""));
            result.SetMessage("Tax payers retrieved successfully");
        }
        catch (Exception ex)
        {
            // The exception's text is used for both the error description and the result message,
            // so callers see it as raised.
            result = Result.Failure<IEnumerable<TaxReturnDto>>(new Error(errorCode, ex.Message));
            result.SetMessage(ex.Message);
        }
        return result;
    }
}
