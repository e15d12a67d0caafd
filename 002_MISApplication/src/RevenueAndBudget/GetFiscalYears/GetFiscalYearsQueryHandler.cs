/*
 * Answers GetFiscalYearsQuery by reading the current user's agency and location codes and passing
 * them to the revenue and budget service, which returns the fiscal years. Any exception raised
 * along the way is turned into a failed Result that carries the exception message, rather than
 * being rethrown.
 */
using MediatR;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;

namespace MIS.Application.RevenueAndBudget.GetFiscalYears;
internal class GetFiscalYearsQueryHandler : IQueryHandler<GetFiscalYearsQuery, List<string>>
{
    private readonly IRevenueAndBudgetService _revenueAndBudgetService;
    private readonly IUserContext _userContext;
    public GetFiscalYearsQueryHandler(IRevenueAndBudgetService revenueAndBudgetService, IUserContext userContext)
    {
        _revenueAndBudgetService = revenueAndBudgetService;
        _userContext = userContext;
    }
    public async Task<Result<List<string>>> Handle(GetFiscalYearsQuery query, CancellationToken cancellationToken)
    {
        string errorCode = "Revenue.GetFiscalYears";
        // Starts as a failure so the result is defined before the try block; both branches below
        // replace it.
        Result<List<string>> result = new(null!, false, new Error(errorCode, "Unable to retrieve fiscal years"));

        try
        {
            var userAgencyCodes = _userContext.UserAgencyCodes();
            var userLocationCodes = _userContext.UserLocationCodes();
            var returnedResult = await _revenueAndBudgetService.GetFiscalYearsAsync(userAgencyCodes, userLocationCodes);
            result = new Result<List<string>>(returnedResult, true, new Error("", ""));
            result.SetMessage("Fiscal years retrieved successfully");
        }
        catch (Exception ex)
        {
            // Exceptions thrown while reading the user context are caught here as well as those
            // from the service; the message goes into both the Error and SetMessage.
            result = new Result<List<string>>(null!, false, new Error(errorCode, ex.Message));
            result.SetMessage(ex.Message);
        }


        return result;
    }
}
