/*
 * Fetches the yearly actual-versus-budgeted revenue trend for one fiscal year, limited to the
 * calling user's location codes from the user context, and wraps it in a Result. The response
 * starts as a failure and is replaced only after the service call returns. Any exception yields a
 * failure carrying the exception text instead of propagating.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.RevenueBudget.DTOs;

namespace MIS.Application.RevenueBudget.RevenueTrend;
internal class GetRevenueBudgetTrendQueryHandler : IQueryHandler<GetRevenueBudgetTrendQuery, ActualBudgetedRevenueYearlyResponse>
{
    private readonly IRevenueBudgetService _revenueBudgetService;
    private readonly IUserContext _userContext;
    public GetRevenueBudgetTrendQueryHandler(
        IRevenueBudgetService revenueBudgetService,
        IUserContext userContext)
    {
        _revenueBudgetService = revenueBudgetService;
        _userContext = userContext;
    }

    public async Task<Result<ActualBudgetedRevenueYearlyResponse>> Handle(GetRevenueBudgetTrendQuery query, CancellationToken cancellationToken)
    {
        var errorCode = $"Budget.GetRevenueBudgetYearlyTrend";
        Result<ActualBudgetedRevenueYearlyResponse> response = new(null, false, new Error(errorCode, $"Unable to retrieve revenue trend"));
        try
        {
            ActualBudgetedRevenueYearlyResponse resp;
            _userContext.UserAgencyCodes();
            var userLocationCodes = _userContext.UserLocationCodes();

            resp = await _revenueBudgetService.GetRevenueBudgetsYearlyTrend(query.FiscalYear, userLocationCodes);

            response = new(resp, true, new Error("", ""));
            response.SetMessage($"Revenue Budget Yearly Trend retrieved successfully");
        }
        catch (Exception ex)
        {
            // The exception message becomes both the error description and the result message,
            // under the same error code as the default failure.
            response = new(null, false, new Error(errorCode, ex.Message));
            response.SetMessage(ex.Message);
        }

        return response;
    }
}
