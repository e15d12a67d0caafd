/*
 * Handles the monthly-payee returns query. It passes the revenue office, tax year, start and end
 * dates, and the current user's agency and location codes to the tax return service. The returned
 * summaries are wrapped in a successful Result with a confirmation message. Any exception from the
 * service call or from reading the user context is caught and reported as a failed Result under
 * the code TaxAgentReturns.GetMonthlyPayeeReturns, with the exception message used as both the
 * error text and the message.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetTaxAgentReturnsByMonthlyPayeeAndDateRange;

internal class GetTaxAgentReturnsByMonthlyPayeeAndDateRangeQueryHandler(
    ITaxReturnService taxAgentService,
    IUserContext userContext)
    : IQueryHandler<GetTaxAgentReturnsByMonthlyPayeeAndDateRangeQuery, IEnumerable<TaxAgentSummaryDto>>
{
    private readonly ITaxReturnService _taxAgentService = taxAgentService;
    private readonly IUserContext _userContext = userContext;

    public async Task<Result<IEnumerable<TaxAgentSummaryDto>>> Handle(
    GetTaxAgentReturnsByMonthlyPayeeAndDateRangeQuery query,
    CancellationToken cancellationToken)
    {
        var errorCode = "TaxAgentReturns.GetMonthlyPayeeReturns";
        // Both the success path and the catch path replace this value, so its text is never what
        // callers receive.
        var result = new Result<IEnumerable<TaxAgentSummaryDto>>(
            null!,
            false,
            new Error(
                errorCode,
                "Unable to retrieve monthly payee returns"
            )
        );

        try
        {
            var data = await _taxAgentService.GetTaxAgentReturnsByMonthlyPayeeAndDateRangeAsync(
                query.RevenueOfficeId,
                query.TaxYear,
                query.StartDate,
                query.EndDate,
                _userContext.UserAgencyCodes(),
                _userContext.UserLocationCodes()
            );

            result = new Result<IEnumerable<TaxAgentSummaryDto>>(
                data,
                true,
                new Error(
                    "",
                    ""
                )
            );

            result.SetMessage("Monthly payee returns retrieved successfully");
        }
        catch (Exception exception)
        {
            result = new Result<IEnumerable<TaxAgentSummaryDto>>(
                null!,
                false,
                new Error(
                    errorCode,
                    exception.Message
                )
            );
            result.SetMessage(exception.Message);
        }

        return result;
    }
}
