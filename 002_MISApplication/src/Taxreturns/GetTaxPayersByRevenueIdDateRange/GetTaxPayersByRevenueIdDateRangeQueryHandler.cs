/*
 * Looks up tax payers for one revenue office over a date range. The query's RevenueOfficeId, start
 * date and end date go straight to the tax return service, and the records it returns are wrapped
 * in a successful Result with a message. The handler applies no checks of its own to these values.
 */
using MediatR;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetTaxPayersByRevenueIdDateRange
{
    internal class GetTaxPayersByRevenueIdDateRangeQueryHandler(
        ITaxReturnService taxReturnService)
        : IQueryHandler<GetTaxPayersByRevenueIdDateRangeQuery, IEnumerable<TaxReturnDto>>
    {
        public async Task<Result<IEnumerable<TaxReturnDto>>> Handle(GetTaxPayersByRevenueIdDateRangeQuery query,
            CancellationToken cancellationToken)
        {
            const string errorCode = $"TaxPayer.GetByRevenueIdDateRange";

            // Starting value under the shared error code. The success path and the catch path each
            // replace it before the return.
            var result = Result<IEnumerable<TaxReturnDto>>.Failure(new Error(errorCode, "Unable to retrieve tax payers"));

            try
            {
                var response = await taxReturnService.GetTaxPayersByRevenueIdDateRangeAsync(
                        query.RevenueOfficeId,
                        query.StartDate,
                        query.EndDate);

                result = Result<IEnumerable<TaxReturnDto>>.Success(response);
                result.SetMessage("Tax payers retrieved successfully");
            }
            catch (Exception ex)
            {
                // Exceptions are caught and returned as a failure Result whose Error and message
                // both hold the exception text.
                result = Result<IEnumerable<TaxReturnDto>>.Failure(new Error(errorCode, ex.Message));
                result.SetMessage(ex.Message);
            }

            return result;
        }
    }
}
