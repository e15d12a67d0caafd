/*
 * Returns monthly revenue details for a single agency and fiscal year, but only when that agency
 * is among the current user's agency codes. The access check runs before the service is called, so
 * an agency outside that set never reaches the service. A rejected agency, like any other
 * exception, becomes a failed Result whose message is the exception text.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MIS.Application.RevenueBudget.MonthlyRevenueDetails
{
    internal class GetMonthlyRevenueDetailsQueryHandler(
        IRevenueBudgetService revenueBudgetService,
        IUserContext userContext)
        : IQueryHandler<GetMonthlyRevenueDetailsQuery, IQueryable<RevenueBudgetsDto>>
    {
        private readonly IRevenueBudgetService _revenueBudgetService = revenueBudgetService;
        private readonly IUserContext _userContext = userContext;

        public async Task<Result<IQueryable<RevenueBudgetsDto>>> Handle(
            GetMonthlyRevenueDetailsQuery query,
            CancellationToken cancellationToken)
        {
            string errorCode = "Budget.GetMonthlyRevenueDetails";
            Result<IQueryable<RevenueBudgetsDto>> result = null;
            try
            {
                string[] agencyCodes = _userContext.UserAgencyCodes();
                // The match is ordinal and ignores case, so a requested "abc" passes when the user
                // holds "ABC". A null code array makes Contains throw, and that exception is also
                // caught below.
                if (!agencyCodes.Contains(query.AgencyCode, StringComparer.OrdinalIgnoreCase))
                {
                    // This exception is caught a few lines down, so an unauthorized request
                    // returns a failed Result carrying this message.
                    throw new UnauthorizedAccessException("You do not have access to the requested agency.");
                }

                result = new Result<IQueryable<RevenueBudgetsDto>>(
                    await _revenueBudgetService.GetMonthlyAgencyRevenueDetails(query.AgencyCode, query.FiscalYear),
                    true,
                    new Error("", ""));

                result.SetMessage("Monthly revenue details retrieved successfully");
            }
            catch (Exception ex)
            {
                result = new Result<IQueryable<RevenueBudgetsDto>>(
                    null,
                    false,
                    new Error(errorCode, ex.Message));
                result.SetMessage(ex.Message);
            }
            return result;
        }
    }
}
