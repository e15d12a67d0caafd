/*
 * Holds a geographical-insights query and its handler. The handler reads the caller's agency and
 * location codes from the user context. It asks the metric service for insights over the query's
 * date range, passing the cancellation token along, and wraps the returned data in a successful
 * result with a fixed message. Any exception becomes a failed result coded
 * "GeographicalInsights.Metrics", with the exception message as the error text.
 */
using MIS.Domain.Abstractions;
using MIS.Application.Abstractions.Messaging;
using MIS.Application.Dashboard.DTOs;
using MIS.Application.Abstractions.Authentication;

namespace MIS.Application.Dashboard.GetGeographicalInsightsAsync;

public class GetGeographicalInsightsHandler : IQueryHandler<GetGeographicalInsightsQuery, GeographicalInsightsTabDto>
{
    private readonly IMetricService _metricService;
    private readonly IUserContext _userContext;

    public GetGeographicalInsightsHandler(IMetricService metricService, IUserContext userContext)
    {
        _metricService = metricService;
        _userContext = userContext;
    }

    public async Task<Result<GeographicalInsightsTabDto>> Handle(GetGeographicalInsightsQuery request, CancellationToken cancellationToken)
    {
        string errorCode = @$"GeographicalInsights.Metrics";

        try
        {
            var userAgencyCodes = _userContext.UserAgencyCodes();
            var userLocationCodes = _userContext.UserLocationCodes();

            var result = new Result<GeographicalInsightsTabDto>(
                        await _metricService.GetGeographicalInsightsAsync(request.StartDate, request.EndDate, userAgencyCodes, userLocationCodes, cancellationToken),
                        true,
                        new Error(string.Empty, string.Empty));
            result.SetMessage("Geographical insights data retrieved successfully");
            return result;
        }
        catch (Exception ex)
        {
            // Unlike the success path, this failure result gets no message set on it; the
            // exception text is kept only in the error.
            return new Result<GeographicalInsightsTabDto>(null,
             false,
             new Error(errorCode, ex.Message));
        }
    }
}

/// <summary>
/// The dates are set once by the constructor, and the handler reads them without change.
/// </summary>
public class GetGeographicalInsightsQuery : IQuery<GeographicalInsightsTabDto>
{
    public DateTime StartDate { get; }
    public DateTime EndDate { get; }

    public GetGeographicalInsightsQuery(DateTime startDate, DateTime endDate)
    {
        StartDate = startDate;
        EndDate = endDate;
    }
}
