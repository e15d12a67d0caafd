/*
 * Returns the monthly budget figures for one revenue code in one fiscal year, as the queryable
 * sequence the revenue budget service produces. The service receives only the revenue code and
 * fiscal year from the query, and no user context takes part. A value from the service is wrapped
 * in a successful Result with a fixed message. Any exception from the service is caught and turned
 * into a failed Result with no value.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MIS.Application.RevenueBudget.MonthlyRevenueBudgetByRevenue
{
    internal class GetMonthlyBudgetByRevenueDetailsQueryHandler(
        IRevenueBudgetService revenueBudgetService)
        : IQueryHandler<GetMonthlyBudgetByRevenueDetailsQuery, IQueryable<MonthlyRevenueBudgetByRevenueDto>>
    {
        private readonly IRevenueBudgetService _revenueBudgetService = revenueBudgetService;

        public async Task<Result<IQueryable<MonthlyRevenueBudgetByRevenueDto>>> Handle(
            GetMonthlyBudgetByRevenueDetailsQuery query,
            CancellationToken cancellationToken)
        {
            // Every failure from this handler carries this code, paired with the message of
            // whichever exception was caught.
            string errorCode = "Budget.GetMonthlyBudgetByRevenueDetails";
            Result<IQueryable<MonthlyRevenueBudgetByRevenueDto>> result = null;
            try
            {
                result = new Result<IQueryable<MonthlyRevenueBudgetByRevenueDto>>(
                    await _revenueBudgetService.GetMonthlyRevenueDetails(query.RevenueCode, query.FiscalYear),
                    true,
                    new Error("", ""));

                result.SetMessage("Monthly revenue details retrieved successfully");
            }
            catch (Exception ex)
            {
                // The catch covers Exception, so callers get a failed Result instead of the
                // exception being propagated.
                result = new Result<IQueryable<MonthlyRevenueBudgetByRevenueDto>>(
                    null,
                    false,
                    new Error(errorCode, ex.Message));
                result.SetMessage(ex.Message);
            }
            return result;
        }
    }
}
