/*
 * Answers a tax-agents query by passing the query's dates and the current user's agency and
 * location codes to the payer service, and wraps the returned list in a Result. Unlike the
 * compliance and LGA handlers, it passes no trailing flag to the service. Exceptions become failed
 * results instead of propagating.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;

namespace MIS.Application.PayerRegistration.TaxAgents.GetTaxAgents;

internal class GetTaxAgentsQueryHandler : IQueryHandler<GetTaxAgentsQuery, List<TopTaxAgentsDto>>
{
    private readonly IPayerService _payerService;
    private readonly IUserContext _userContext;
    
    public GetTaxAgentsQueryHandler(
        IPayerService payerService,
        IUserContext userContext)
    {
        _payerService = payerService;
        _userContext = userContext;
    }

    public async Task<Result<List<TopTaxAgentsDto>>> Handle(GetTaxAgentsQuery query, CancellationToken cancellationToken)
    {
        string methodName = $"PayerService.GetTaxAgents";
        // This default is always replaced, either by the success in the try or by the failure in
        // the catch.
        var result = new Result<List<TopTaxAgentsDto>>(null!, false, new Error(methodName, "Unable to retrieve tax agents"));
        try
        {
            string[] roles = _userContext.UserAgencyCodes();
            string[] localGovt = _userContext.UserLocationCodes();
            // The order is start date, end date, agency codes, then location codes.
            result = new Result<List<TopTaxAgentsDto>>(_payerService.GetTaxAgents(query.StartDate, query.EndDate, roles, localGovt), true, new Error("", ""));
            result.SetMessage("Tax agents retrieved successfully");
        }
        catch (Exception ex)
        {
            // The exception message is kept both as the error text and as the result message.
            result = new Result<List<TopTaxAgentsDto>>(null!, false, new Error(methodName, ex.Message));
            result.SetMessage(ex.Message);
        }
        
        return result;
    }
}
