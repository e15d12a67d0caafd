/*
 * Lists TopTaxpayerDto entries for a date range, scoped to the current user's agency and location
 * codes. Handle reads the codes from IUserContext and passes them with the query dates to
 * IPayerService.GetTaxpayers, which takes no extra flag. It wraps the list in a Result. Any
 * exception becomes a failed Result with a null list.
 */
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;

namespace MIS.Application.PayerRegistration.TaxPayer.GetTaxpayersQuery
{
    internal class GetTaxpayersQueryHandler : IQueryHandler<GetTaxpayersQuery, List<TopTaxpayerDto>>
    {
        private readonly IPayerService _payerService;
        private readonly IUserContext _userContext;

        public GetTaxpayersQueryHandler(IPayerService payerService, IUserContext userContext)
        {
            _payerService = payerService;
            _userContext = userContext;
        }
        public async Task<Result<List<TopTaxpayerDto>>> Handle(GetTaxpayersQuery query, CancellationToken cancellationToken)
        {
            string processName = "PayerService.GetTaxpayers";
            var result = new Result<List<TopTaxpayerDto>>(null, false, new Error(processName, "Unable to retrieve taxpayers"));
            try
            {
                string [] agencyCodes = _userContext.UserAgencyCodes();
                string[] locationCodes = _userContext.UserLocationCodes();

                result = new Result<List<TopTaxpayerDto>>(_payerService.GetTaxpayers(query.StartDate, query.EndDate, agencyCodes, locationCodes), true, new Error("", ""));
                result.SetMessage("Taxpayers retrieved successfully");
            }
            catch (Exception e)
            {
                // The exception text goes into both the Error and the Result message, so either
                // one shows the caller why the call failed.
                result = new Result<List<TopTaxpayerDto>>(null, false, new Error(processName, e.Message));
                result.SetMessage(e.Message);
            }
            return result;
        }
    }
}
