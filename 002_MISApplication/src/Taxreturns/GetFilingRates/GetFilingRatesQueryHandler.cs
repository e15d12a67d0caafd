/*
 * Answers a filing-rates query by combining its date range with the current user's agency and
 * location codes and passing all four to the tax return service. The service result is wrapped in
 * a successful Result. Any exception becomes a failed Result that carries the exception text under
 * a fixed error code.
 */
using MediatR;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetFilingRates;

internal class GetFilingRatesQueryHandler : IQueryHandler<GetFilingRatesQuery, IEnumerable<FilingRateDto>>
{
    private readonly ITaxReturnService _taxReturnService;
    private readonly IUserContext _userContext;

    public GetFilingRatesQueryHandler(ITaxReturnService taxReturnService, IUserContext userContext)
    {
        _taxReturnService = taxReturnService;
        _userContext = userContext;
    }

    public async Task<Result<IEnumerable<FilingRateDto>>> Handle(GetFilingRatesQuery query, CancellationToken cancellationToken)
    {
        string errorCode = "FilingRate.GetAll";
        Result<IEnumerable<FilingRateDto>> response = new(null, false, new(errorCode, "Unable to retrieve filing rates"));
        try
        {
            // The agency and location codes come from the caller's user context, not from the
            // query. The same dates can therefore give different rates for different users.
            var result = await _taxReturnService.GetFilingRatesAsync(
                query.StartDate,
                query.EndDate,
                _userContext.UserAgencyCodes(),
                _userContext.UserLocationCodes()
            );

            response = new(result, true, new("", ""));
            response.SetMessage("Filing rates retrieved successfully");
            return response;
        }
        catch (Exception ex)
        {
            response = new(null, false, new(errorCode, ex.Message));
            response.SetMessage(ex.Message);
            return response;
        }
    }
}
