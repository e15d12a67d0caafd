/*
 * Fetches payment history for a date range from the withholding return service and wraps it in a
 * Result with a status message. The response starts as a generic failure. It is replaced by a
 * success result when the service call completes, or by a failure carrying the exception message
 * if the call throws.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.WithholdingReturn;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MIS.Application.WithholdingsReturn.GetPaymentHistory
{
    internal class GetPaymentHistoryQueryHandler
        : IQueryHandler<GetPaymentHistoryQuery, IEnumerable<PaymentHistoryDto>>
    {
        private readonly IWithholdingReturnService _withholdingReturnService;

        public GetPaymentHistoryQueryHandler(
            IWithholdingReturnService withholdingReturnService)
        {
            _withholdingReturnService = withholdingReturnService;
        }

        public async Task<Result<IEnumerable<PaymentHistoryDto>>> Handle(
            GetPaymentHistoryQuery query,
            CancellationToken cancellationToken)
        {
            var errorCode = "WithholdingReturn.GetPaymentHistory";

            var response = new Result<IEnumerable<PaymentHistoryDto>>(null, false, new Error(errorCode, "Unable to retrieve payment history"));

            try
            {
                // The service's list is passed through as the value. Success is marked by the true
                // flag, with an Error whose code and message are both empty strings.
                response = new Result<IEnumerable<PaymentHistoryDto>>(await _withholdingReturnService.GetPaymentHistoryAsync(
                        query.StartDate,
                        query.EndDate),true,new Error("",""));
                response.SetMessage("Payment history retrieved successfully");
            }
            catch (Exception ex)
            {
                response = new Result<IEnumerable<PaymentHistoryDto>>(null, false, new Error(errorCode, ex.Message));
                response.SetMessage(ex.Message);
            }

            return response;

        }
    }
}
