/*
 * Returns the revenue budget summary for one fiscal year, limited to the current user's agency
 * codes. It reads those codes from the user context, passes them with the query's year to the
 * revenue budget service, and wraps the returned DTO in a successful Result. Any exception along
 * the way becomes a failed Result with no value.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MIS.Application.RevenueBudget.BudgetSummary
{
    internal class GetBudgetSummaryQueryHandler(
        IRevenueBudgetService revenueBudgetService,
        IUserContext userContext)
        : IQueryHandler<GetBudgetSummaryQuery, RevenueBudgetSummaryDto>
    {
        private readonly IRevenueBudgetService _revenueBudgetService = revenueBudgetService;
        private readonly IUserContext _userContext = userContext;

        public async Task<Result<RevenueBudgetSummaryDto>> Handle(
            GetBudgetSummaryQuery query,
            CancellationToken cancellationToken)
        {
            string errorCode = "Budget.GetSummary";
            Result<RevenueBudgetSummaryDto> result = null;
            try
            {
                // This read sits inside the try block, so a failure to resolve the user's agencies
                // ends in the same failed Result as a service error.
                string[] agencyCodes = _userContext.UserAgencyCodes();
                result = new Result<RevenueBudgetSummaryDto>(
                    await _revenueBudgetService.GetBudgetSummary(query.FiscalYear, agencyCodes),
                    true,
                    new Error("", ""));

                result.SetMessage("Budget summary retrieved successfully");
            }
            catch (Exception ex)
            {
                // The error code is fixed, and the exception message is used both as the error
                // description and as the result message.
                result = new Result<RevenueBudgetSummaryDto>(
                    null,
                    false,
                    new Error(errorCode, ex.Message));
                result.SetMessage(ex.Message);
            }
            return result;
        }
    }
}
