/*
 * Answers an annual-returns query by passing its start date, end date, agent UTIN and tax year to
 * the tax return service and wrapping the returned list in a successful Result. The handler holds
 * no state beyond the injected service. An exception from the service is caught and turned into a
 * failed Result, so the caller gets a Result back instead of the exception.
 */
using MediatR;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetEmployerAnnualReturnsByAgentUtin;

internal class GetEmployerAnnualReturnsByAgentUtinQueryHandler : IQueryHandler<GetEmployerAnnualReturnsByAgentUtinQuery, IEnumerable<EmployerAnnualReturnSummaryDto>>
{
    private readonly ITaxReturnService _employerReturnService;

    public GetEmployerAnnualReturnsByAgentUtinQueryHandler(ITaxReturnService employerReturnService)
    {
        _employerReturnService = employerReturnService;
    }

    public async Task<Result<IEnumerable<EmployerAnnualReturnSummaryDto>>> Handle(GetEmployerAnnualReturnsByAgentUtinQuery query, CancellationToken cancellationToken)
    {
        string errorCode = "EmployerReturns.GetEmployerAnnualReturnsByAgentUtin";
        Result<IEnumerable<EmployerAnnualReturnSummaryDto>> response = new(null, false, new(errorCode, "Unable to retrieve employer annual returns"));
        try
        {
            var result = await _employerReturnService.GetEmployerAnnualReturnsByAgentUtinAsync(
                query.StartDate,
                query.EndDate,
                query.AgentUtin,
                query.TaxYear);
            response = new(result, true, new("", ""));
            response.SetMessage("Employer annual returns retrieved successfully");
            return response;
        }
        catch (Exception ex)
        {
            // The failure keeps the fixed error code but replaces the default text with the
            // exception message, which also becomes the Result's message.
            response = new(null, false, new(errorCode, ex.Message));
            response.SetMessage(ex.Message);
            return response;
        }
    }
}
