/*
 * Answers GetRevenueSummaryQuery by handing its fiscal year, start and end dates, plus the current
 * user's agency and location codes, to the revenue and budget service. The RevenueSummary that
 * comes back is wrapped in a successful Result. Any exception is converted into a failed Result
 * holding the exception message.
 */
using MediatR;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Budgets.TaxOffice;

namespace MIS.Application.RevenueAndBudget.GetRevenueSummary;
internal class GetRevenueSummaryQueryHandler : IQueryHandler<GetRevenueSummaryQuery, RevenueSummary>
{
    private readonly IRevenueAndBudgetService _revenueAndBudgetService;
    private readonly IUserContext _userContext;
    public GetRevenueSummaryQueryHandler(IRevenueAndBudgetService revenueAndBudgetService, IUserContext userContext)
    {
        _revenueAndBudgetService = revenueAndBudgetService;
        _userContext = userContext;
    }
    public async Task<Result<RevenueSummary>> Handle(GetRevenueSummaryQuery query, CancellationToken cancellationToken)
    {
        // The failure default ensures the variable is assigned before the try; the try and catch
        // branches each overwrite it.
        Result<RevenueSummary> result = new(null!, false, new Error("Revenue.GetSummary", "Unable to retrieve revenue summary"));

        try
        {
            // The scope codes are read from the user context inside the try, so a failure there
            // also ends in the catch below.
            var userAgencyCodes = _userContext.UserAgencyCodes();
            var userLocationCodes = _userContext.UserLocationCodes();
            var returnedResult = await _revenueAndBudgetService.GetRevenueSummaryAsync(query.FiscalYear, query.StartDate, query.EndDate, userAgencyCodes, userLocationCodes);
            result = new Result<RevenueSummary>(returnedResult, true, new Error("", ""));
            result.SetMessage("Revenue summary retrieved successfully");
        }
        catch (Exception ex)
        {
            // The error code matches the default above, and only the description changes to the
            // exception text.
            result = new Result<RevenueSummary>(null!, false, new Error("Revenue.GetSummary", ex.Message));
            result.SetMessage(ex.Message);
        }


        return result;
    }
}
