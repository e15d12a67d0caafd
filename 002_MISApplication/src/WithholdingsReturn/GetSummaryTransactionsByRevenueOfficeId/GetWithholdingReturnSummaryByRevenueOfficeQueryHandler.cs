/*
 * Fetches withholding return summary transactions for one revenue office over a date range and
 * wraps them in a Result. The query is narrowed by the current user's agency and location codes,
 * taken from IUserContext. The response starts as a generic failure and becomes a success with a
 * message when the service call returns. If the service call or the user-code lookups throw, it
 * becomes a failure carrying the exception message, so callers receive a Result rather than an
 * exception.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.WithholdingReturn;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MIS.Application.WithholdingsReturn.GetSummaryTransactionsByRevenueOfficeId
{
    internal class GetWithholdingReturnSummaryByRevenueOfficeQueryHandler
        : IQueryHandler<GetWithholdingReturnSummaryByRevenueOfficeQuery, IEnumerable<WithholdingReturnSummaryDto>>
    {
        private readonly IWithholdingReturnService _withholdingReturnService;
        /// <summary>
        /// Read on every call inside Handle. Its agency and location codes are passed to the
        /// service together with the query's office ID and dates.
        /// </summary>
        private readonly IUserContext _userContext;

        public GetWithholdingReturnSummaryByRevenueOfficeQueryHandler(
            IWithholdingReturnService withholdingReturnService,
            IUserContext userContext)
        {
            _withholdingReturnService = withholdingReturnService;
            _userContext = userContext;
        }

        public async Task<Result<IEnumerable<WithholdingReturnSummaryDto>>> Handle(
            GetWithholdingReturnSummaryByRevenueOfficeQuery query,
            CancellationToken cancellationToken)
        {
            var errorCode = "WithholdingReturns.GetSummaryTransactionsByRevenueOffice";

            var response = new Result<IEnumerable<WithholdingReturnSummaryDto>>(null, false, new Error(errorCode, "Unable to retrieve summary transactions"));

            try
            {
                // Arguments go in the order office ID, start date, end date, agency codes,
                // location codes. Success is marked by the true flag, with an Error whose code and
                // message are both empty strings.
                response = new Result<IEnumerable<WithholdingReturnSummaryDto>>(await _withholdingReturnService.GetSummaryTransactionsByRevenueOfficeId(
                        query.RevenueOfficeId,
                        query.StartDate,
                        query.EndDate,
                        _userContext.UserAgencyCodes(),
                        _userContext.UserLocationCodes()), true, new Error("", ""));
                response.SetMessage("Summary transactions retrieved successfully");
            }
            catch (Exception ex)
            {
                response = new Result<IEnumerable<WithholdingReturnSummaryDto>>(null, false, new Error(errorCode, ex.Message));
                response.SetMessage(ex.Message);
            }

            return response;

        }
    }
}
