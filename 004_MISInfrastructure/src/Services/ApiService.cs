/*
 * Sends GET and POST requests to services named in the microservice settings and reads their JSON
 * replies into typed results. Each public call looks up the service's settings and appends an
 * optional path (plus a query string for GET) to its metrics endpoint. If the settings ask for it,
 * the call logs in first, then sets the Authorization and extra key headers before sending. Login
 * stores the token in a per-service dictionary that the header step reads, so login must come
 * first. Headers go on the shared client's defaults and stay there for later requests.
 */
using MIS.Infrastructure.Configurations;
using Microsoft.Extensions.Options;
using MIS.Infrastructure.Repositories;
using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace MIS.Infrastructure.Services
{

    public class ApiService
    {
        private readonly HttpClient _httpClient;
        private readonly IOptions<MicroserviceSettings> _microserviceSettings;
        private readonly IOptions<HeaderKeyValue> _apiKeyValuePairOptions;
        /// <summary>
        /// Holds the last token for each service name. Only LoginAsync writes it, overwriting the
        /// entry on each login. A service that never logs in has no entry, so
        /// SetAuthorizationHeader drops the header for it.
        /// </summary>
        private readonly IDictionary<string, string> _bearerTokens= new Dictionary<string, string>();

        public ApiService(HttpClient httpClient, 
                    IOptions<MicroserviceSettings> microserviceSettings, IOptions<HeaderKeyValue> apiKeyValuePairOptions)
        {
            _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
            _microserviceSettings = microserviceSettings ?? throw new ArgumentNullException(nameof(microserviceSettings));
            _apiKeyValuePairOptions = apiKeyValuePairOptions ?? throw new ArgumentNullException(nameof(apiKeyValuePairOptions));
        }

        private ServiceSettings? GetMicroserviceSettings(string serviceName)
        {
            // When the name is missing, TryGetValue leaves settings at its default, and the public
            // callers test that against null to raise their not-found error.
            _microserviceSettings.Value.Microservices.TryGetValue(serviceName, out var settings);
            return settings;
        }

        /// <summary>
        /// Changes the default headers of the shared client, so the token applies to later requests
        /// on this client until the next call replaces or clears it.
        /// </summary>
        private void SetAuthorizationHeader(string serviceName)
        {
            // Clears any existing Authorization header when no token is stored for this service.
            if (_bearerTokens.TryGetValue(serviceName, out var token) && !string.IsNullOrEmpty(token))
            {
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }
            else
            {
                _httpClient.DefaultRequestHeaders.Authorization = null;
            }
        }

        private void SetHttpHeader()
        {
            var httpHeader = _apiKeyValuePairOptions.Value;
            if (!string.IsNullOrEmpty(httpHeader.KeyName) && !string.IsNullOrEmpty(httpHeader.KeyValue))
            {
                // Add appends to an existing value, so the old entry is removed first; otherwise
                // each call would add one more copy. If either part is empty, nothing changes and
                // any header set earlier remains.
                _httpClient.DefaultRequestHeaders.Remove(httpHeader.KeyName);
                _httpClient.DefaultRequestHeaders.Add(httpHeader.KeyName, httpHeader.KeyValue);
            }
        }

        /// <summary>
        /// Posts the configured username and password as a form to the login endpoint and keeps the
        /// returned token under serviceName. A non-success status throws from
        /// EnsureSuccessStatusCode before anything is stored. The request carries whatever default
        /// headers the client holds at that moment.
        /// </summary>
        private async Task LoginAsync(string serviceName, ServiceSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings), "Microservice settings not found.");
            }

            var formContent = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("username", settings.Username),
                new KeyValuePair<string, string>("password", settings.Password)
            });

            var response = await _httpClient.PostAsync(settings.LoginEndpoint, formContent);
            response.EnsureSuccessStatusCode();

            var tokenResponse = await response.Content.ReadFromJsonAsync<TokenResponse>();
            // A JSON body of null throws here. A response whose Token is null or empty is stored
            // as it is, and SetAuthorizationHeader then sends no Authorization header.
            if (tokenResponse != null)
                _bearerTokens[serviceName] =tokenResponse.Token ;
            else 
                throw new InvalidOperationException("Token response was null.");

        }

         /// <summary>
         /// Adds each filter only when present and, for sequences, non-empty. Codes are
         /// comma-joined into one parameter, and dates keep only the day as yyyy-MM-dd. ToString
         /// URL-encodes the pairs and joins them with &amp;. So agencyCodes {"A1","B2"} alone gives
         /// agencyCodes=A1,B2 with the comma encoded, and no filters give an empty string.
         /// </summary>
         private string BuildQueryString(
            IEnumerable<string>? agencyCodes,
            IEnumerable<string>? locationCodes,
            DateTime? fromDate,
            DateTime? toDate)
        {
            var query = System.Web.HttpUtility.ParseQueryString(string.Empty);

            if (agencyCodes != null && agencyCodes.Any())
                query.Add("agencyCodes", string.Join(",", agencyCodes));

            if (locationCodes != null && locationCodes.Any())
                query.Add("locationCodes", string.Join(",", locationCodes));

            if (fromDate.HasValue)
                query.Add("fromDate", fromDate.Value.ToString("yyyy-MM-dd"));

            if (toDate.HasValue)
                query.Add("toDate", toDate.Value.ToString("yyyy-MM-dd"));

            return query.ToString();
        }

        /// <summary>
        /// The URL is the metrics endpoint, then "/" and endpointPath if given, then "?" and the
        /// query if non-empty. For example, "api/metrics" with path "summary" gives
        /// "api/metrics/summary?fromDate=...". A failing status reads the body and throws
        /// HttpRequestException with the URL, status and body.
        /// </summary>
        public async Task<T?> GetResponseAsync<T>(string serviceName,
                string? endpointPath = null,
                IEnumerable<string>? agencyCodes = null,
                IEnumerable<string>? locationCodes = null,
                DateTime? fromDate = null,
                DateTime? toDate = null)
        {
            var settings = GetMicroserviceSettings(serviceName);
               if (settings == null)
               {
                    throw new InvalidOperationException($"Settings for service '{serviceName}' not found.");
               }

            var queryString = BuildQueryString(agencyCodes, locationCodes, fromDate, toDate);
               var endpoint = settings.MetricsEndpoint;
               if (!string.IsNullOrEmpty(endpointPath))
               {
                    endpoint += "/"+  endpointPath;
               }
               if (!string.IsNullOrEmpty(queryString))
               {
                    endpoint += "?" + queryString;
               }

               // Login runs on every call for such services, so a fresh token is fetched before
               // each request.
               if (settings.LogginToAccess)
               {
                    await LoginAsync(serviceName, settings);
               }
               // Must follow the login so the new token is read. For services without login, this
               // clears an Authorization header left by another service's call.
               SetAuthorizationHeader(serviceName);
               SetHttpHeader();

               var response = await _httpClient.GetAsync(endpoint);
               if (response.IsSuccessStatusCode)
               {
                    return await response.Content.ReadFromJsonAsync<T>();
               }
               else
               {
                    var errorContent = await response.Content.ReadAsStringAsync();
                    throw new HttpRequestException($"Request to {endpoint} failed with status code {response.StatusCode}. Response: {errorContent}");
               }
          }
        
     /// <summary>
     /// Same flow as GetResponseAsync but without a query string. requestData is serialized with
     /// default System.Text.Json options into a UTF-8 JSON body.
     /// </summary>
     public async Task<T?> PostRequestAsync<T>(string serviceName, object requestData, string? endpointPath = null)
          {
               var settings = GetMicroserviceSettings(serviceName);
               if (settings == null)
               {
                    throw new InvalidOperationException($"Settings for service '{serviceName}' not found.");
               }

               var content = new StringContent(System.Text.Json.JsonSerializer.Serialize(requestData), System.Text.Encoding.UTF8, "application/json");
               var endpoint = settings.MetricsEndpoint;
               if (!string.IsNullOrEmpty(endpointPath))
               {
                    endpoint +="/"+ endpointPath;
               }

                
               if (settings.LogginToAccess)
               {
                    await LoginAsync(serviceName, settings);
               }
               SetAuthorizationHeader(serviceName);
               SetHttpHeader();

               var response = await _httpClient.PostAsync(endpoint, content);
               if (response.IsSuccessStatusCode)
               {
                   return await response.Content.ReadFromJsonAsync<T>();
               }
               else
               {
                    var errorContent = await response.Content.ReadAsStringAsync();
                    throw new HttpRequestException($"Request to {endpointPath} failed with status code {response.StatusCode}. Response: {errorContent}");
               }
          }
    }
}
