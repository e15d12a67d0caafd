/*
 * Looks up tax payers for one agent UTIN over a date range. The query's agent UTIN, start date and
 * end date go to the tax return service, and the records it returns are wrapped in a successful
 * Result with a message.
 */
using MediatR;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetTaxPayersByAgentUtinDateRange
{
    internal class GetTaxPayersByAgentUtinDateRangeQueryHandler(
        ITaxReturnService taxReturnService)
        : IQueryHandler<GetTaxPayersByAgentUtinDateRangeQuery, IEnumerable<TaxReturnDto>>
    {
        public async Task<Result<IEnumerable<TaxReturnDto>>> Handle(GetTaxPayersByAgentUtinDateRangeQuery query,
            CancellationToken cancellationToken)
        {
            const string errorCode = $"TaxPayer.GetByAgentUtinDateRange";
            var result = Result<IEnumerable<TaxReturnDto>>.Failure(new Error(errorCode, "Unable to retrieve tax payers"));
            try
            {
                var response = await taxReturnService.GetTaxPayersByAgentUtinDateRangeAsync(
                        query.AgentUtin,
                        query.StartDate,
                        query.EndDate);
                result = Result<IEnumerable<TaxReturnDto>>.Success(response);
                result.SetMessage("Tax payers retrieved successfully");
            }
            catch (Exception ex)
            {
                // Any exception from the service becomes a failure Result instead of propagating.
                // Its message fills both the Error and the Result message.
                result = Result<IEnumerable<TaxReturnDto>>.Failure(new Error(errorCode, ex.Message));
                result.SetMessage(ex.Message);
            }
            return result;
        }
    }
}
