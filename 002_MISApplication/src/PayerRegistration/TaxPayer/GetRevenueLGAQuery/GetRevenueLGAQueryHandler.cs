/*
 * Returns the list of RevenueLGADto rows for a date range, restricted to the agency and location
 * codes the current user holds. Handle reads those codes from IUserContext and calls
 * IPayerService.GetRevenueLGA with the dates, both arrays and a final flag of false. It wraps the
 * list in a Result, and any exception becomes a failed Result.
 */
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;

namespace MIS.Application.PayerRegistration.TaxPayer.GetRevenueLGAQuery
{
    internal class GetRevenueLGAQueryHandler : IQueryHandler<GetRevenueLGAQuery, List<RevenueLGADto>>
    {
        private readonly IPayerService _payerService;
        private readonly IUserContext _userContext;

        public GetRevenueLGAQueryHandler(IPayerService payerService, IUserContext userContext)
        {
            _payerService = payerService;
            _userContext = userContext;
        }

        public async Task<Result<List<RevenueLGADto>>> Handle(GetRevenueLGAQuery query, CancellationToken cancellationToken)
        {
            // processName becomes the code of every Error this method creates, so a failure points
            // back to this service call.
            string processName = "PayerService.GetRevenueLGA";
            var result = new Result<List<RevenueLGADto>>(null, false, new Error(processName, "Unable to retrieve revenue LGA data"));
            try
            {
                // Reading the codes inside the try means a failure in IUserContext also ends as a
                // failed Result instead of an exception.
                string[] agencyCodes = _userContext.UserAgencyCodes();
                string[] locationCodes = _userContext.UserLocationCodes();

                result = new Result<List<RevenueLGADto>>(_payerService.GetRevenueLGA(query.StartDate, query.EndDate, agencyCodes, locationCodes, false), true, new Error("", ""));
                result.SetMessage("Revenue LGA data retrieved successfully");
            }
            catch (Exception e)
            {
                result = new Result<List<RevenueLGADto>>(null, false, new Error(processName, e.Message));
                result.SetMessage(e.Message);
            }
            return result;
        }
    }
}
