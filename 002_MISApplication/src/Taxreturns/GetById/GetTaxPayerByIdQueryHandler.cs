/*
 * Fetches one tax payer by the query's id through the tax return service and wraps the outcome in
 * a Result. A returned value becomes a success with a fixed message. An exception becomes a
 * failure under "TaxPayer.GetById", with the exception's text used for both its error description
 * and its message.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetById;

internal class GetTaxPayerByIdQueryHandler(ITaxReturnService taxReturnService)
    : IQueryHandler<GetTaxPayerByIdQuery, TaxReturnDto>
{
    public async Task<Result<TaxReturnDto>> Handle(GetTaxPayerByIdQuery query, CancellationToken cancellationToken)
    {
        const string errorCode = "TaxPayer.GetById";
        var result = Result.Failure<TaxReturnDto>(new Error(errorCode, "Unable to retrieve tax payer"));
        try
        {
            var response = await taxReturnService.GetTaxPayerByIdAsync(query.TaxPayerID);
            result = new Result<TaxReturnDto>(response, true, new Error("", ""));
            result.SetMessage("Tax payer retrieved successfully");
        }
        catch (Exception ex)
        {
            result = Result.Failure<TaxReturnDto>(new Error(errorCode, ex.Message));
            result.SetMessage(ex.Message);
        }
        return result;
    }
}
