/*
 * Answers a budget-details query. It reads the current user's agency codes and passes them, with
 * the fiscal year, to the revenue budget service, which yields a queryable set of detail rows. The
 * rows are wrapped in a successful Result. Any exception is caught and returned as a failed Result
 * that carries the exception text under the code held in errorCode.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.RevenueBudget.DTOs;

namespace MIS.Application.RevenueBudget.BudgetDetailsByAgency;

internal class GetBudgetDetailsByAgencyQueryHandler : IQueryHandler<GetBudgetDetailsByAgencyQuery, IQueryable<RevenueBudgetDetailDto>>
{
    private readonly IRevenueBudgetService _revenueBudgetService;

    private readonly IUserContext _userContext;

    public GetBudgetDetailsByAgencyQueryHandler(
        IRevenueBudgetService revenueBudgetService,
        IUserContext userContext)
    {
        _revenueBudgetService = revenueBudgetService;
        _userContext = userContext;
    }

    public async Task<Result<IQueryable<RevenueBudgetDetailDto>>> Handle(GetBudgetDetailsByAgencyQuery query, CancellationToken cancellationToken)
    {
        const string errorCode = "Budget.GetDetailsByAgency";

        Result<IQueryable<RevenueBudgetDetailDto>> res = new(null, false, new Error(errorCode, "Unable to retrieve budget details by agency"));
        try
        {
            var userAgencyCodes = _userContext.UserAgencyCodes();

            // .Result blocks until the service task completes, and a failure surfaces as an
            // AggregateException, so that exception's message is what the catch block reports.
            res = new Result<IQueryable<RevenueBudgetDetailDto>>(_revenueBudgetService.GetBudgetDetailsByAgencyAsync(
                query.FiscalYear,
                userAgencyCodes).Result, true, new Error("", ""));
            res.SetMessage("Budget details retrieved successfully");
        }
        catch (Exception ex)
        {
            res = new Result<IQueryable<RevenueBudgetDetailDto>>(null, false, new Error(errorCode, ex.Message));
            res.SetMessage(ex.Message);
        }

        return res;
    }
}
