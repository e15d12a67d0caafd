/*
 * Produces a month-by-month comparison of actual and budgeted revenue for one fiscal year, across
 * the current user's agency codes. It uses the fiscal-year overload of GetRevenueTrendMonthlyAsync
 * and shares its response type with the date-range trend handler. A successful service call is
 * wrapped in a Result with a fixed message.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MIS.Application.RevenueBudget.RevenueTrend
{
    internal class GetRevenueTrendQueryHandler(
        IRevenueBudgetService revenueBudgetService,
        IUserContext userContext)
        : IQueryHandler<GetRevenueTrendQuery, ActualBudgetedRevenueMonthlyResponse>
    {
        private readonly IRevenueBudgetService _revenueBudgetService = revenueBudgetService;
        private readonly IUserContext _userContext = userContext;

        public async Task<Result<ActualBudgetedRevenueMonthlyResponse>> Handle(
            GetRevenueTrendQuery query,
            CancellationToken cancellationToken)
        {
            string errorCode = "Budget.GetRevenueTrend";
            Result<ActualBudgetedRevenueMonthlyResponse> result = null;
            try
            {
                // Codes are fetched on every call, so each request uses the agencies of whoever is
                // calling at that moment.
                string[] agencyCodes = _userContext.UserAgencyCodes();
                result = new Result<ActualBudgetedRevenueMonthlyResponse>(
                    await _revenueBudgetService.GetRevenueTrendMonthlyAsync(query.FiscalYear, agencyCodes),
                    true,
                    new Error("", ""));
                
                result.SetMessage("Revenue trend retrieved successfully");
            }
            catch (Exception ex)
            {
                // Any exception becomes a failed Result under the fixed code, with a null value.
                result = new Result<ActualBudgetedRevenueMonthlyResponse>(
                    null,
                    false,
                    new Error(errorCode, ex.Message));
                result.SetMessage(ex.Message);
            }
            return result;
        }
    }
}
