/*
 * Answers a tax-offices revenue query for a date range, scoped to the current user's agency and
 * location codes. Handle reads both code arrays from IUserContext and passes them, with the query
 * dates and a last argument of true, to IPayerService.GetTaxOfficesRevenue. It wraps the returned
 * list in a Result with a success message. Exceptions are never rethrown; each one becomes a
 * failed Result.
 */
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.PayerRegistration.TaxPayer.GetTaxOfficesRevenue;
using MIS.Domain.Abstractions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIS.Application.PayerRegistration.TaxAgents.GetTaxOfficesRevenue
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
            var result = new Result<List<TaxOfficesRevenueDto>>(null, false, new Error(processName, "Unable to retrieve tax offices revenue"));
            try
            {
                string[] agencyCodes = _userContext.UserAgencyCodes();
                string[] locationCodes = _userContext.UserLocationCodes();

                // If the service throws, the catch replaces this result. For example, a thrown
                // "timeout" yields a null list, false and Error(processName, "timeout").
                result = new Result<List<TaxOfficesRevenueDto>>(_payerService.GetTaxOfficesRevenue(query.StartDate, query.EndDate, agencyCodes, locationCodes, true), true, new Error("", ""));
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
