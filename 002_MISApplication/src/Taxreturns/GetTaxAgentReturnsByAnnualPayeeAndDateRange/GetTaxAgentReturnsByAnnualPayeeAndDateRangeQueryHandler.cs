/*
 * Answers the annual-payee returns query. It asks the tax return service for summaries for the
 * query's revenue office, tax year and date range, limited to the calling user's agency and
 * location codes. Each outcome is wrapped in a Result. On success the Result carries the data and
 * a confirmation message. Any exception thrown while reading the user context or calling the
 * service is caught and becomes a failed Result under one error code, so the exception never
 * reaches the caller.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetTaxAgentReturnsByAnnualPayeeAndDateRange;

internal class GetTaxAgentReturnsByAnnualPayeeAndDateRangeQueryHandler(
    ITaxReturnService taxAgentService,
    IUserContext userContext)
    : IQueryHandler<GetTaxAgentReturnsByAnnualPayeeAndDateRangeQuery, IEnumerable<TaxAgentSummaryDto>>
{
    private readonly ITaxReturnService _taxAgentService = taxAgentService;
    private readonly IUserContext _userContext = userContext;

    public async Task<Result<IEnumerable<TaxAgentSummaryDto>>> Handle(
    GetTaxAgentReturnsByAnnualPayeeAndDateRangeQuery query,
    CancellationToken cancellationToken)
    {
        var errorCode = "TaxAgentReturns.GetAnnualPayeeReturns";
        // This failure Result is only a starting value, because both the success path and the
        // catch path replace it before the method returns.
        var result = new Result<IEnumerable<TaxAgentSummaryDto>>(
            null!,
            false,
            new Error(
                errorCode,
                "Unable to retrieve annual payee returns"
            )
        );

        try
        {
            // The agency and location codes come from the user context and not from the query, so
            // the query cannot widen the scope passed to the service.
            var data = await _taxAgentService.GetTaxAgentReturnsByAnnualPayeeAndDateRangeAsync(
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

            result.SetMessage("Annual payee returns retrieved successfully");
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
