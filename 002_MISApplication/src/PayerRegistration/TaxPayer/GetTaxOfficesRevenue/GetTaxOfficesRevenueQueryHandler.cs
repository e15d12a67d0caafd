/*
 * Serves the tax-offices revenue query for a date range, narrowed to the agency and location codes
 * of the current user. Handle fetches both code arrays from IUserContext, then calls
 * IPayerService.GetTaxOfficesRevenue with the query dates, the arrays and a last argument of
 * false. The list comes back inside a Result with a success message. Thrown exceptions are turned
 * into a failed Result rather than propagated.
 */
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;

namespace MIS.Application.PayerRegistration.TaxPayer.GetTaxOfficesRevenue
{
    internal class GetTaxOfficesRevenueQueryHandler : IQueryHandler<GetTaxOfficesRevenueQuery, List<TaxOfficesRevenueDto>>
    {
        private readonly IPayerService _payerService;
        private readonly IUserContext _userContext;

        public GetTaxOfficesRevenueQueryHandler(IPayerService payerService, IUserContext userContext)
        {
            _payerService = payerService;
            _userContext = userContext;
        }

        public async Task<Result<List<TaxOfficesRevenueDto>>> Handle(GetTaxOfficesRevenueQuery query, CancellationToken cancellationToken)
        {
            string processName = "PayerService.GetTaxOfficesRevenue";
            // The failure result is built before the try, so a value exists on every path. It is
            // overwritten either by the successful call or by the catch, which uses the real
            // exception text.
            var result = new Result<List<TaxOfficesRevenueDto>>(null, false, new Error(processName, "Unable to retrieve tax offices revenue"));
            try
            {
                string[] agencyCodes = _userContext.UserAgencyCodes();
                string[] locationCodes = _userContext.UserLocationCodes();

                result = new Result<List<TaxOfficesRevenueDto>>(_payerService.GetTaxOfficesRevenue(query.StartDate, query.EndDate, agencyCodes, locationCodes, false), true, new Error("", ""));
                result.SetMessage("Tax offices revenue data retrieved successfully");
            }
            catch (Exception e)
            {
                result = new Result<List<TaxOfficesRevenueDto>>(null, false, new Error(processName, e.Message));
                result.SetMessage(e.Message);
            }
            return result;
        }
    }
}
