/*
 * Answers a yearly payer-registration comparison. The handler takes the caller's location codes
 * from the user context and passes them with the query's year to the metrics repository, returning
 * its comparison data in a successful result. A repository exception becomes a failed result coded
 * "PayerRegistrationYearlyTrend" with the exception message. The year arrives through the query
 * type defined here.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.DTOs;
using MIS.Domain.Abstractions;
using MIS.Domain.Dashboard;

namespace MIS.Application.Dashboard.GetPayerRegistrationTrend;

internal class GetPayerRegistrationYearlyTrendHandler : IQueryHandler<GetPayerRegistrationYearlyTrendQuery, PayerRegistrationTrendsCompare>
{
    private readonly IMetricsRepository _metricsRepository;
    private readonly IUserContext _userContext;

    public GetPayerRegistrationYearlyTrendHandler(
        IMetricsRepository metricsRepository,
       IUserContext userContext
    )
    {
        _metricsRepository = metricsRepository;
        _userContext = userContext;

    }

    public async Task<Result<PayerRegistrationTrendsCompare>> Handle(
        GetPayerRegistrationYearlyTrendQuery query,
        CancellationToken cancellationToken)
    {

        var errorCode = "PayerRegistrationYearlyTrend";

        // Read before the try block, so a failure in the user context is thrown to the caller
        // rather than wrapped in a failed result.
        var UserAgencyCodes = _userContext.UserAgencyCodes();
        var UserLocationCodes = _userContext.UserLocationCodes();

        try
        {
            var result = new Result<PayerRegistrationTrendsCompare>(await _metricsRepository.PayerRegistrationYearTrend(query.Year, UserLocationCodes), true, new Error("", ""));
            result.SetMessage(result.IsSuccess ? $"Payer Registration Yearly Trend data retrieved successfully" : result.Error.Name);

            return result;
        }
        catch (Exception ex)
        {
            var result = new Result<PayerRegistrationTrendsCompare>(null, false, new Error(errorCode, ex.Message));
            result.SetMessage(ex.Message);
            return result;
        }
    }
}

public class GetPayerRegistrationYearlyTrendQuery : IQuery<PayerRegistrationTrendsCompare>
{

    /// <summary>
    /// The year is stored as given; any range check is left to the validator.
    /// </summary>
    public GetPayerRegistrationYearlyTrendQuery(int year)
    {
        Year = year;
    }
    public int Year { get; }
}
