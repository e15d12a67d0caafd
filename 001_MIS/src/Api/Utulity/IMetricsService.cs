namespace MIS.Api.Utulity;

/// <summary>
/// What MetricsService offers: calls the API's own report endpoints for a year so their results get
/// cached before anyone asks.
/// </summary>
public interface IMetricsService
{
    Task CallAndCacheMetricsEndpoints(int year, string accessToken, CancellationToken cancellationToken);
}
