/*
 * Answers a revenue trend query. It reads the current user's agency and location codes from the
 * user context and passes them, with the query's fiscal year and date range, to the revenue and
 * budget service. The service result is wrapped in a successful Result with a blank error. Any
 * exception on the way is caught and returned as a failed Result whose error and message both
 * carry the exception text.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.RevenueAndBudget.DTOs;
using MIS.Domain.Abstractions;

namespace MIS.Application.RevenueAndBudget.GetRevenueTrendData;

internal class GetRevenueTrendDataQueryHandler : IQueryHandler<GetRevenueTrendDataQuery, ActualBudgetedRevenueResponse>
{
    private readonly IRevenueAndBudgetService _revenueAndBudgetService;

    private readonly IUserContext _userContext;

    public GetRevenueTrendDataQueryHandler(
        IRevenueAndBudgetService revenueAndBudgetService,
        IUserContext userContext)
    {
        _revenueAndBudgetService = revenueAndBudgetService;
        _userContext = userContext;
    }

    public async Task<Result<ActualBudgetedRevenueResponse>> Handle(GetRevenueTrendDataQuery query, CancellationToken cancellationToken)
    {
        Result<ActualBudgetedRevenueResponse> res = new(null, false, new Error("Revenue.GetTrendData", "Unable to retrieve revenue trend data"));
        try
        {
            // Both code sets come from the signed-in user, not from the query, so the service call
            // is limited to what this user is assigned.
            var userAgencyCodes = _userContext.UserAgencyCodes();
            var userLocationCodes = _userContext.UserLocationCodes();
            res = new Result<ActualBudgetedRevenueResponse>(await _revenueAndBudgetService.GetRevenueTrendDataAsync(query.FiscalYear, query.StartDate, query.EndDate, userAgencyCodes, userLocationCodes), true,
            new Error("", ""));
            res.SetMessage("Revenue trend data retrieved successfully");
        }
        catch (Exception ex)
        {
            res = new Result<ActualBudgetedRevenueResponse>(null, false, new Error("Revenue.GetTrendData", ex.Message));
            res.SetMessage(ex.Message);
        }

        return res;
    }
}
