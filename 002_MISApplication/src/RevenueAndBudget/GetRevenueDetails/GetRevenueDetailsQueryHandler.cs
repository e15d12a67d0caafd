/*
 * Answers GetRevenueDetailsQuery by passing its fiscal year and date range, together with the
 * current user's agency and location codes, to the revenue and budget service. The returned
 * RevenueDetail list is wrapped in a Result flagged true. On any exception the handler returns a
 * Result flagged false instead of throwing.
 */
using MediatR;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Budgets.TaxOffice;

namespace MIS.Application.RevenueAndBudget.GetRevenueDetails;
internal class GetRevenueDetailsQueryHandler : IQueryHandler<GetRevenueDetailsQuery, List<RevenueDetail>>
{
    private readonly IRevenueAndBudgetService _revenueAndBudgetService;
    private readonly IUserContext _userContext;
    public GetRevenueDetailsQueryHandler(IRevenueAndBudgetService revenueAndBudgetService, IUserContext userContext)
    {
        _revenueAndBudgetService = revenueAndBudgetService;
        _userContext = userContext;
    }
    public async Task<Result<List<RevenueDetail>>> Handle(GetRevenueDetailsQuery query, CancellationToken cancellationToken)
    {
        Result<List<RevenueDetail>> result = new(null!, false, new Error("Revenue.GetDetails", "Unable to retrieve revenue details"));

        try
        {
            // The codes come from the caller's context, not from the query, so the service
            // receives the caller's scope alongside the query values.
            var userAgencyCodes = _userContext.UserAgencyCodes();
            var userLocationCodes = _userContext.UserLocationCodes();
            var returnedResult = await _revenueAndBudgetService.GetRevenueDetailsAsync(query.FiscalYear, query.StartDate, query.EndDate, userAgencyCodes, userLocationCodes);
            result = new Result<List<RevenueDetail>>(returnedResult, true, new Error("", ""));
            result.SetMessage("Revenue details retrieved successfully");
        }
        catch (Exception ex)
        {
            // Any exception is caught here, including one thrown while reading the user context,
            // and its message becomes the error text.
            result = new Result<List<RevenueDetail>>(null!, false, new Error("Revenue.GetDetails", ex.Message));
            result.SetMessage(ex.Message);
        }


        return result;
    }
}
