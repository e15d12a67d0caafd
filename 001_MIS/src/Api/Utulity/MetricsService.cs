/*
 * Sends authenticated GET requests, one after another, to six fixed assessment report endpoints on
 * this same API for a given year, and reads each response body.
 */
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Http;
using MIS.Api.Utility;

namespace MIS.Api.Utulity;

/// <summary>
/// Calls reports' endpoints before caching them,
/// to reduce query wait time.
/// </summary>
public class MetricsService(HttpClient httpClient, IHttpContextAccessor httpContextAccessor) : IMetricsService
{
    public async Task CallAndCacheMetricsEndpoints(int year, string accessToken, CancellationToken cancellationToken)
    {
        var endpointsToCall = new[]
        {
            "/api/v1/assessments/bir-revenue-office-summary",
            "/api/v1/assessments/mda-revenue-office-summary",
            "/api/v1/assessments/bir-payer-details-by-revenue-office",
            "/api/v1/assessments/mda-payer-details-by-revenue-office",
            "/api/v1/assessments/bir-assessment-details-by-agent-utin",
            "/api/v1/assessments/mda-assessment-details-by-agent-utin"
        };

        foreach (var endpoint in endpointsToCall)
        {
            // Awaited one by one, so the endpoints run in sequence.
            await CallAndCacheEndpoint(endpoint, year, accessToken, cancellationToken);
        }
    }

    private async Task CallAndCacheEndpoint(
        string endpoint,
        int year,
        string accessToken,
        CancellationToken cancellationToken
    )
    {
        // Must run within an HTTP request; the base URL comes from the current request's scheme
        // and host.
        var currentApiUrl =
            $"{httpContextAccessor.HttpContext!.Request.Scheme}://{httpContextAccessor.HttpContext.Request.Host}";

        // For example, year 2023 appends "?year=2023" to the endpoint path.
        var url = $"{currentApiUrl}{endpoint}?year={year}";

        var request = new HttpRequestMessage(HttpMethod.Get, url);

        // A null or empty token sends the request without an Authorization header.
        if (!string.IsNullOrEmpty(accessToken))
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
        }

        var response = await httpClient.SendAsync(request, cancellationToken);

        // A non-success status is skipped quietly, so the loop moves on to the next endpoint.
        if (!response.IsSuccessStatusCode)
        {
            return;
        }

        var jsonResult = await response.Content.ReadAsStringAsync(cancellationToken);
    }
}
