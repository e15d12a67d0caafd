/*
 * Returns how collections split across payment types for a date range, limited to the agency and
 * location codes held by the current user. The handler asks the collection service with those
 * codes and the query dates, then wraps the list in a Result whose message reports whether any
 * rows came back. Failure is reported only when the service throws.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.Collection.DTOs;


namespace MIS.Application.Collections.GetPaymentTypesDistribution
{
    internal class GetPaymentTypesDistributionQueryHandler
        : IQueryHandler<GetPaymentTypesDistributionQuery, IEnumerable<PaymentTypeDistributionDto>>
    {
        private readonly ICollectionService _collectionService;
        private readonly IUserContext _userContext;


        public GetPaymentTypesDistributionQueryHandler(
         ICollectionService collectionService
,          IUserContext userContext

            )
        {
            _collectionService = collectionService;
            _userContext = userContext;
        }

        public async Task<Result<IEnumerable<PaymentTypeDistributionDto>>> Handle(
            GetPaymentTypesDistributionQuery query, CancellationToken cancellationToken)
        {
            string errorCode = "Collections.GetPaymentTypesDistribution";
            // This failed default has its own code; every path below replaces it before returning.
            var result = new Result<IEnumerable<PaymentTypeDistributionDto>>(null, false,
                                    new Error(errorCode, $"Unable to retrieve payment types distribution"));

            try
            {
               
                // The codes come from the user context, so the same dates can give different
                // distributions for different users.
                var agencyCodes = _userContext.UserAgencyCodes();
                var locationCodes = _userContext.UserLocationCodes();

                var distribution = await _collectionService
                    .GetPaymentTypesDistributionAsync(query.StartDate, query.EndDate, agencyCodes, locationCodes, cancellationToken);

                // An empty or null distribution is a success, not an error; the caller tells it
                // apart only by the message or by inspecting the value.
                if (distribution == null || !distribution.Any())
                {
                    result = new Result<IEnumerable<PaymentTypeDistributionDto>>(distribution, true, new Error("", ""));
                    result.SetMessage($"No payment type distribution data found for the specified date range.");
                    return result;
                }

                result = new Result<IEnumerable<PaymentTypeDistributionDto>>(distribution, true, new Error("", ""));
                result.SetMessage($"Payment types distribution retrieved successfully");
            }
            catch (Exception ex)
            {
                // The exception text becomes both the error description and the message.
                result = new Result<IEnumerable<PaymentTypeDistributionDto>>(null, false,
                                    new Error(errorCode, ex.Message));
                result.SetMessage(ex.Message);
            }

            return result;
        }
    }
}
