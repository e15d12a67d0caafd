/*
 * Gets combined monthly tax return trends from the tax return service and wraps them in a Result.
 * The query's optional dates go through to the service unchanged, together with the signed-in
 * user's agency and location codes. A returned value becomes a success with a fixed message. Any
 * exception becomes a failure whose value is null and whose error carries the exception's text.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetCombinedTaxReturnTrendsAsync;

internal class GetCombinedTaxReturnTrendsQueryHandler(ITaxReturnService taxReturnService, IUserContext userContext)
    : IQueryHandler<GetCombinedTaxReturnTrendsQuery, MonthlyReturnTrendResponseCombined>
{
    public async Task<Result<MonthlyReturnTrendResponseCombined>> Handle(
        GetCombinedTaxReturnTrendsQuery query,
        CancellationToken cancellationToken)
    {
        var errorCode = "TaxReturnTrends.GetCombined";
        var result = new Result<MonthlyReturnTrendResponseCombined>(null, false, new Error(errorCode, "Unable to retrieve combined tax return trends"));
        try
        {
            // The query holds no agency or location codes; both sets are read from the user
            // context on every call, so two users sending the same dates can reach the service
            // with different scopes.
            var data = await taxReturnService.GetCombinedTaxReturnTrendsAsync(
                query.StartDate,
                query.EndDate,
                userContext.UserAgencyCodes(),
                userContext.UserLocationCodes());

            result = new Result<MonthlyReturnTrendResponseCombined>(data, true, new Error("", ""));
            result.SetMessage("Combined tax return trends retrieved successfully");
        }
        catch (Exception ex)
        {
            // On failure the value is null and the exception's text becomes both the error
            // description and the result message.
            result = new Result<MonthlyReturnTrendResponseCombined>(null, false, new Error(errorCode, ex.Message));
            result.SetMessage(ex.Message);
        }
        return result;
    }
}
