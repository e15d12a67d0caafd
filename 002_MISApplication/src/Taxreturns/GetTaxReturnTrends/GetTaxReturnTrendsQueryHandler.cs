/*
 * Builds tax return trend data for a date range, narrowed to the caller. The query's start and end
 * dates go to the tax return service together with the agency codes and location codes read from
 * the current user context. The trend DTO that comes back is wrapped in a successful Result with a
 * message.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Abstractions;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetTaxReturnTrends
{
    internal class GetTaxReturnTrendsQueryHandler(
        ITaxReturnService taxReturnService,
        IUserContext userContext)
        : IQueryHandler<GetTaxReturnTrendsQuery, TaxTrendDto>
    {
        public async Task<Result<TaxTrendDto>> Handle(GetTaxReturnTrendsQuery query,
            CancellationToken cancellationToken)
        {
            const string errorCode = $"TaxTrend.GetAll";

            var result = Result<TaxTrendDto>.Failure(new Error(errorCode, "Unable to retrieve tax return trends"));

            try
            {
                var response = await taxReturnService.GetTaxReturnTrendsAsync(
                    query.StartDate,
                    query.EndDate,
                    userContext.UserAgencyCodes(),
                    userContext.UserLocationCodes());

                result = Result<TaxTrendDto>.Success(response);
                result.SetMessage("Tax return trends retrieved successfully");
            }
            catch (Exception ex)
            {
                // Exceptions become a failure Result carrying the exception text, including any
                // thrown while reading the user's codes.
                result = Result<TaxTrendDto>.Failure(new Error(errorCode, ex.Message));
                result.SetMessage(ex.Message);
            }

            return result;
        }
    }
}
