/*
 * Answers a monthly-returns query by passing its start date, end date, agent UTIN and tax year to
 * the tax return service and wrapping the returned list in a successful Result. It follows the
 * same pattern as the annual-returns handler. An exception from the service comes back as a failed
 * Result instead of being thrown.
 */
using MediatR;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetEmployerMonthlyReturnsByAgentUtinAndDateRange;

internal class GetEmployerMonthlyReturnsByAgentUtinAndDateRangeQueryHandler : IQueryHandler<GetEmployerMonthlyReturnsByAgentUtinAndDateRangeQuery, IEnumerable<EmployerMonthlyReturnSummaryDto>>
{
    private readonly ITaxReturnService _employerReturnService;

    public GetEmployerMonthlyReturnsByAgentUtinAndDateRangeQueryHandler(ITaxReturnService employerReturnService)
    {
        _employerReturnService = employerReturnService;
    }

    public async Task<Result<IEnumerable<EmployerMonthlyReturnSummaryDto>>> Handle(GetEmployerMonthlyReturnsByAgentUtinAndDateRangeQuery query, CancellationToken cancellationToken)
    {
        string errorCode = "EmployerReturns.GetEmployerMonthlyReturnsByAgentUtin";
        Result<IEnumerable<EmployerMonthlyReturnSummaryDto>> response = new(null, false, new(errorCode, "Unable to retrieve employer monthly returns"));
        try
        {
            // The service is given the four query fields in start, end, agent UTIN, tax year
            // order, the same order the annual handler uses.
            var result = await _employerReturnService.GetEmployerMonthlyReturnsByAgentUtinAndDateRangeAsync(query.StartDate, query.EndDate, query.AgentUtin, query.TaxYear);
            response = new(result, true, new("", ""));
            response.SetMessage("Employer monthly returns retrieved successfully");
            return response;
        }
        catch (Exception ex)
        {
            // On failure the exception text goes both into the error and into the Result's
            // message, under the fixed monthly error code.
            response = new(null, false, new(errorCode, ex.Message));
            response.SetMessage(ex.Message);
            return response;
        }
    }
}
