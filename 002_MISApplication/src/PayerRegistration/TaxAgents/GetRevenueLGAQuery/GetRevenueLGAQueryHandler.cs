/*
 * Answers a revenue-by-LGA query by passing the query's dates and the current user's agency and
 * location codes to the payer service, returning the list in a Result. The result begins as a
 * generic failure, becomes a success with a message once the service returns, and becomes a
 * failure carrying the exception text if anything throws.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;

namespace MIS.Application.PayerRegistration.TaxAgents.GetRevenueLGAQuery;

internal class GetRevenueLGAQueryHandler : IQueryHandler<GetRevenueLGAQuery, List<RevenueLGADto>>
{
    private readonly IPayerService _payerService;
    private readonly IUserContext _userContext;
    
    public GetRevenueLGAQueryHandler(
        IPayerService payerService,
        IUserContext userContext)
    {
        _payerService = payerService;
        _userContext = userContext;
    }

    public async Task<Result<List<RevenueLGADto>>> Handle(GetRevenueLGAQuery query, CancellationToken cancellationToken)
    {
        string methodName = $"PayerService.GetRevenueLGA";
        // This default is always overwritten: either by the success below or by the failure in the
        // catch.
        var result = new Result<List<RevenueLGADto>>(null!, false, new Error(methodName, "Unable to retrieve revenue LGA data"));
        try
        {
            string[] roles = _userContext.UserAgencyCodes();
            string[] localGovt = _userContext.UserLocationCodes();
            // The service call runs synchronously inside the method.
            result = new Result<List<RevenueLGADto>>(_payerService.GetRevenueLGA(query.StartDate, query.EndDate, roles, localGovt, true), true, new Error("", ""));
            result.SetMessage("Revenue LGA data retrieved successfully");
        }
        catch (Exception ex)
        {
            // On failure the list is null and the exception message is stored both as the error
            // text and as the result message.
            result = new Result<List<RevenueLGADto>>(null!, false, new Error(methodName, ex.Message));
            result.SetMessage(ex.Message);
        }
        
        return result;
    }
} 
