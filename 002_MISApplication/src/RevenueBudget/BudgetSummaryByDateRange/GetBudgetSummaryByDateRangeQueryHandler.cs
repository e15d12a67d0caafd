/*
 * Answers a budget summary query for a date range, limited to the agency codes that the user
 * context reports for the current user. The service's summary is returned in a successful Result.
 * An exception from reading the codes or from the service is caught and turned into a failed
 * Result whose error code is Budget.GetSummary and whose message is the exception text.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.RevenueBudget.DTOs;

namespace MIS.Application.RevenueBudget.BudgetSummaryByDateRange;

internal class GetBudgetSummaryByDateRangeQueryHandler : IQueryHandler<GetBudgetSummaryByDateRangeQuery, RevenueBudgetSummaryDto>
{
    private readonly IRevenueBudgetService _revenueBudgetService;

    private readonly IUserContext _userContext;

    public GetBudgetSummaryByDateRangeQueryHandler(
        IRevenueBudgetService revenueBudgetService,
        IUserContext userContext)
    {
        _revenueBudgetService = revenueBudgetService;
        _userContext = userContext;
    }

    public async Task<Result<RevenueBudgetSummaryDto>> Handle(GetBudgetSummaryByDateRangeQuery query, CancellationToken cancellationToken)
    {
        const string errorCode = "Budget.GetSummary";

        Result<RevenueBudgetSummaryDto> res = new(null, false, new Error(errorCode, "Unable to retrieve budget summary"));
        try
        {
            var userAgencyCodes = _userContext.UserAgencyCodes();

            // The Error with an empty code and empty text marks a success, as in the other
            // handlers here.
            res = new Result<RevenueBudgetSummaryDto>(await _revenueBudgetService.GetBudgetSummary(query.DateFrom, query.DateTo, userAgencyCodes), true,
            new Error("", ""));
            res.SetMessage("Budget summary retrieved successfully");
        }
        catch (Exception ex)
        {
            res = new Result<RevenueBudgetSummaryDto>(null, false, new Error(errorCode, ex.Message));
            res.SetMessage(ex.Message);
        }

        return res;
    }
}
