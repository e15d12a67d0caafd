using Asp.Versioning;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using MIS.Api.Helpers;
using MIS.Api.Utulity;
using MIS.Application.TaxCertificates.GetCertificateCategoriesAsync;
using MIS.Application.TaxCertificates.GetCertificateCategoriesByPayerTypeAsync;
using MIS.Application.TaxCertificates.GetCertificateDetailsByIdAsync;
using MIS.Application.TaxCertificates.GetCertificateDetailsByPayerTypeAsync;
using MIS.Application.TaxCertificates.GetCertificateDetailsByRevenueOfficeIdAsync;
using MIS.Application.TaxCertificates.GetCertificateExpirationRatesAsync;
using MIS.Application.TaxCertificates.GetCertificateIssuanceTrendsAsync;
using MIS.Application.TaxCertificates.GetCertificateTccHistory;
using MIS.Application.TaxCertificates.GetCertificatesByDateRangeAsync;
using MIS.Application.TaxCertificates.GetSummaryDataAsync;
using Swashbuckle.AspNetCore.Annotations;

namespace MIS.Api.Controllers.TaxCertificate
{
    /// <summary>
    /// Controller for managing tax certificate summaries and analytics.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/tax-certificates")]

    public class TaxCertificatesController : ControllerBase
    {
        private readonly IDataService _dataService;

        /// <summary>
        /// Initializes a new instance of the <see cref="TaxCertificatesController"/> class.
        /// </summary>
        /// <param name="dataService">The data service for handling queries and commands.</param>
        public TaxCertificatesController(IDataService dataService)
        {
            _dataService = dataService;
        }

        /// <summary>
        /// Retrieves summary data for tax certificates.
        /// </summary>
        /// <param name="StartDate">Start date of the period.</param>
        /// <param name="EndDate">End date of the period.</param>
        /// <param name="cancellationToken">Token to cancel the request.</param>
        /// <returns>Summary data of tax certificates.</returns>
        [HttpGet("summary")]
        [Authorize]
        public async Task<IActionResult> GetSummaryData(
            [FromQuery] DateTime? StartDate,
            [FromQuery] DateTime? EndDate,
            CancellationToken cancellationToken)
        {
            // The key is built only from the two dates, so every request for the same period
            // shares one cached summary. A null date interpolates as an empty segment, so omitting
            // both gives "SummaryData__". DateTime values are formatted with the server's current
            // culture, so the key text follows that culture's date format.
            string cacheKey = $"SummaryData_{StartDate}_{EndDate}";

            // The query type and the result type are both named here and must match the handler
            // registered for GetSummaryDataQuery. The return value is already an IActionResult, so
            // no status mapping happens in this action.
            var result = await _dataService.HandleObjectAsync<GetSummaryDataQuery, Domain.TaxCertificates.TaxCertificate.DTOs.SummaryData>(cacheKey, new GetSummaryDataQuery(StartDate, EndDate), cancellationToken);
            return result;
        }

        /// <summary>
        /// Retrieves certificates within a specified date range.
        /// </summary>
        /// <param name="StartDate">Start date of the period.</param>
        /// <param name="EndDate">End date of the period.</param>
        /// <param name="cancellationToken">Token to cancel the request.</param>
        /// <returns>List of certificates within the date range.</returns>
        /// <remarks>
        /// Optional filters: load.filter - Enables filtering parameters.
        /// Default value: null 
        /// Example: load.filter=[{"field": "IssuanceDate", "op": "between", "values": ["2024-01-01", "2024-01-31"]}]
        
        /// Optional filters: load.sort - Enables sorting parameters.
        /// Default value: null 
        /// Example: load.sort=[{"field": "IssuanceDate", "dir": "desc"}]
        
        /// Optional filters: load.take - Pagination parameter that defines the number of items to retrieve.
        /// Default value: 5 
        /// Example: load.take=50
        /// 
        /// Optional filters: load.skip - Sets the offset for pagination.
        /// Default value: 0 
        /// Example: load.skip=25
        /// 
        /// </remarks>
        [HttpGet("by-date-range")]
        [Authorize]
        public async Task<IActionResult> GetCertificatesByDateRange(
            [FromQuery] DateTime? StartDate,
            [FromQuery] DateTime? EndDate,
            DataSourceLoadOptions loadOptions,
            CancellationToken cancellationToken)
        {
            // The key holds only the dates, not load.filter, load.sort, load.take or load.skip.
            // Requests that differ only in those options therefore share one cache key.
            string cacheKey = $"CertificatesByDateRange_{StartDate}_{EndDate}";
            // DevExtreme uses PrimaryKey as the default ordering when no sort is given, so
            // skip/take pages stay stable. The name must match a property on CertificateData, here
            // "Id".
            loadOptions.PrimaryKey = ["Id"];

            // loadOptions is passed alongside the query, separately from the cache key, so
            // filtering, sorting and paging are applied through the data service rather than
            // through the query itself.
            var result = await _dataService.HandleQueryAsync<GetCertificatesByDateRangeQuery, Domain.TaxCertificates.TaxCertificate.DTOs.CertificateData>(cacheKey, new GetCertificatesByDateRangeQuery(StartDate, EndDate), cancellationToken, loadOptions);
            return result;
        }

        /// <summary>
        /// Retrieves certificate issuance trends.
        /// </summary>
        /// <param name="StartDate">Start date of the period.</param>
        /// <param name="EndDate">End date of the period.</param>
        /// <param name="cancellationToken">Token to cancel the request.</param>
        /// <returns>Trend data for certificate issuance.</returns>
        [HttpGet("trends")]
        [Authorize]
        public async Task<IActionResult> GetCertificateIssuanceTrends(
            [FromQuery] DateTime? StartDate,
            [FromQuery] DateTime? EndDate,
            CancellationToken cancellationToken)
        {
            // The "CertificateIssuanceTrends_" prefix keeps these entries apart from the other
            // date-keyed endpoints that receive the same StartDate and EndDate.
            string cacheKey = $"CertificateIssuanceTrends_{StartDate}_{EndDate}";

            var result = await _dataService.HandleObjectAsync<GetCertificateIssuanceTrendsQuery, Domain.TaxCertificates.TaxCertificate.DTOs.TrendsData>(cacheKey, new GetCertificateIssuanceTrendsQuery(StartDate, EndDate), cancellationToken);
            return result;
        }

        /// <summary>
        /// Retrieves certificate categories.
        /// </summary>
        /// <param name="StartDate">Start date of the period.</param>
        /// <param name="EndDate">End date of the period.</param>
        /// <param name="cancellationToken">Token to cancel the request.</param>
        /// <returns>Certificate categories data.</returns>
        [HttpGet("categories")]
        [Authorize]
        public async Task<IActionResult> GetCertificateCategories(
            [FromQuery] DateTime? StartDate,
            [FromQuery] DateTime? EndDate,
            CancellationToken cancellationToken)
        {
            // This prefix is also the start of the payer-type categories key
            // ("CertificateCategories_PayerType_"). Any prefix-based cache removal would therefore
            // match both sets of entries.
            string cacheKey = $"CertificateCategories_{StartDate}_{EndDate}";

            var result = await _dataService.HandleObjectAsync<GetCertificateCategoriesQuery, Domain.TaxCertificates.TaxCertificate.DTOs.CategoriesData>(cacheKey, new GetCertificateCategoriesQuery(StartDate, EndDate), cancellationToken);
            return result;
        }

        /// <summary>
        /// Retrieves certificate expiration rates.
        /// </summary>
        /// <param name="StartDate">Start date of the period.</param>
        /// <param name="EndDate">End date of the period.</param>
        /// <param name="cancellationToken">Token to cancel the request.</param>
        /// <returns>Certificate expiration rate data.</returns>
        [HttpGet("expiration-rates")]
        [Authorize]
        public async Task<IActionResult> GetCertificateExpirationRates(
            [FromQuery] DateTime? StartDate,
            [FromQuery] DateTime? EndDate,
            CancellationToken cancellationToken)
        {
            // As with the other summary endpoints, a null StartDate or EndDate leaves an empty
            // segment in the key rather than a default date.
            string cacheKey = $"CertificateExpirationRates_{StartDate}_{EndDate}";

            var result = await _dataService.HandleObjectAsync<GetCertificateExpirationRatesQuery, Domain.TaxCertificates.TaxCertificate.DTOs.ExpirationRatesData>(cacheKey, new GetCertificateExpirationRatesQuery(StartDate, EndDate), cancellationToken);
            return result;
        }

        /// <summary>
        /// Retrieves certificate details by revenue office ID within a date range.
        /// </summary>
        /// <param name="id">Revenue office ID.</param>
        /// <param name="StartDate">Start date of the period.</param>
        /// <param name="EndDate">End date of the period.</param>
        /// <param name="cancellationToken">Token to cancel the request.</param>
        /// <returns>Certificate details filtered by revenue office and date range.</returns>
        /// <remarks>
        /// Optional filters: load.filter - Enables filtering parameters.
        /// Default value: null 
        /// Example: load.filter=[{"field": "IssuanceDate", "op": "between", "values": ["2024-01-01", "2024-01-31"]}]
        
        /// Optional filters: load.sort - Enables sorting parameters.
        /// Default value: null 
        /// Example: load.sort=[{"field": "IssuanceDate", "dir": "desc"}]
        
        /// Optional filters: load.take - Pagination parameter that defines the number of items to retrieve.
        /// Default value: 5 
        /// Example: load.take=50
        /// 
        /// Optional filters: load.skip - Sets the offset for pagination.
        /// Default value: 0 
        /// Example: load.skip=25
        /// 
        /// </remarks>

        [HttpGet("details-by-revenue-office")]
        [Authorize]
        public async Task<IActionResult> GetCertificateDetailsByRevenueOfficeId(
            [FromQuery] long id,
            [FromQuery] DateTime? StartDate,
            [FromQuery] DateTime? EndDate,
            DataSourceLoadOptions loadOptions,
            CancellationToken cancellationToken)
        {
            // The office id is placed before the dates, so each office and period pair gets its
            // own entry. For example, id 12 with no dates gives
            // "CertificateDetailsByRevenueOffice_12__".
            string cacheKey = $"CertificateDetailsByRevenueOffice_{id}_{StartDate}_{EndDate}";

            // This list returns TaxCertificateDTO, whose key property is TaxCertificateId rather
            // than Id. If the DTO is renamed, this string must change too.
            loadOptions.PrimaryKey = ["TaxCertificateId"];

            var result = await _dataService.HandleQueryAsync<GetCertificateDetailsByRevenueOfficeIdQuery, Domain.TaxCertificates.TaxCertificate.TaxCertificateDTO>(cacheKey, new GetCertificateDetailsByRevenueOfficeIdQuery(id, StartDate, EndDate), cancellationToken, loadOptions);
            return result;
        }


        /// <summary>
        /// Retrieves a tax certificate by its unique ID.
        /// </summary>
        /// <param name="id">The certificate ID to retrieve.</param>
        /// <param name="cancellationToken">Token to cancel the request.</param>
        /// <returns>A <see cref="Domain.TaxCertificates.TaxCertificate.TaxCertificateDTO"/> with detailed information for the specified certificate.</returns>
        [HttpGet("details-by-id")]
        [Authorize]
        public async Task<IActionResult> GetCertificateDetailsById(
            [FromQuery] string id,
            CancellationToken cancellationToken)
        {
            // Only the id is in the key. A null id interpolates as empty, giving
            // "CertificateDetailsById_", which all id-less requests share.
            string cacheKey = $"CertificateDetailsById_{id}";

            // Results for a single certificate go through HandleObjectAsync, unlike the paged
            // lists, because no load options apply.
            var result = await _dataService.HandleObjectAsync<GetCertificateDetailsByIdQuery, Domain.TaxCertificates.TaxCertificate.TaxCertificateDTO>(
                cacheKey,
                new GetCertificateDetailsByIdQuery(id),
                cancellationToken);

            return result;
        }

        /// <summary>
        /// Retrieves the history of assessments for a specific TCC number.
        /// </summary>
        /// <param name="tccNo">TCC number to get the history for.</param>
        /// <param name="cancellationToken">Token to cancel the request.</param>
        /// <returns>A <see cref="Domain.TaxCertificates.TaxCertificate.TccInfo"/> with the assessment history for the specified TCC number.</returns>
        [HttpGet("tcc-assessment-history")]
        [Authorize]
        public async Task<IActionResult> GetCertificateTccHistory(
            [FromQuery] string tccNo,
            CancellationToken cancellationToken)
        {
            // The key depends only on the TCC number, so the history is cached per number
            // regardless of date.
            string cacheKey = $"TccHistory_{tccNo}";

            // HandleQueryAsync is called with null load options, so this list is returned without
            // DevExtreme filtering, sorting or paging.
            var result = await _dataService.HandleQueryAsync<GetCertificateTccHistoryQuery, Domain.TaxCertificates.TaxCertificate.TccInfo>(
                cacheKey,
                new GetCertificateTccHistoryQuery(tccNo),
                cancellationToken,
                null);

            return result;
        }

        /// <summary>
        /// Retrieves certificate categories filtered by payer type.
        /// </summary>
        /// <param name="StartDate">Optional start date to filter certificates by issuance date.</param>
        /// <param name="EndDate">Optional end date to filter certificates by issuance date.</param>
        /// <param name="cancellationToken">Token to cancel the request.</param>
        /// <returns>
        /// A <see cref="Domain.TaxCertificates.TaxCertificate.DTOs.CategoriesData"/> object containing category counts grouped by payer type.
        /// </returns>
        /// <remarks>
        /// Optional date filters: StartDate - Filters certificates issued after this date.
        /// Default value: null 
        /// EndDate - Filters certificates issued before this date.
        /// Default value: null 
        /// </remarks>
        [HttpGet("categories-payer-type")]
        [Authorize]
        public async Task<IActionResult> GetCertificateCategoriesPayerType([FromQuery] DateTime? StartDate, [FromQuery] DateTime? EndDate, CancellationToken cancellationToken)
        {
            // Uses the same pattern as the categories endpoint, with a "_PayerType" segment that
            // separates the two keys.
            var cacheKey = $"CertificateCategories_PayerType_{StartDate}_{EndDate}";
            var result = await _dataService.HandleObjectAsync<GetCertificateCategoriesByPayerTypeQuery, Domain.TaxCertificates.TaxCertificate.DTOs.CategoriesData>(cacheKey, new GetCertificateCategoriesByPayerTypeQuery(StartDate, EndDate), cancellationToken);
            return result;
        }

        /// <summary>
        /// Retrieves certificate data filtered by payer type.
        /// </summary>
        /// <param name="PayerType">The payer type to filter by.</param>
        /// <param name="StartDate">Optional start date to filter certificates by issuance date.</param>
        /// <param name="EndDate">Optional end date to filter certificates by issuance date.</param>
        /// <param name="cancellationToken">Token to cancel the request.</param>
        /// <returns>
        /// A paginated response containing certificates that match the specified payer type.
        /// </returns>
        /// <remarks>
        /// Optional filters: load.filter - Enables filtering parameters.
        /// Default value: null 
        /// Example: load.filter=[{"field": "IssuanceDate", "op": "between", "values": ["2024-01-01", "2024-01-31"]}]
        
        /// Optional filters: load.sort - Enables sorting parameters.
        /// Default value: null 
        /// Example: load.sort=[{"field": "IssuanceDate", "dir": "desc"}]
        
        /// Optional filters: load.take - Pagination parameter that defines the number of items to retrieve.
        /// Default value: 5 
        /// Example: load.take=50
        /// 
        /// Optional filters: load.skip - Sets the offset for pagination.
        /// Default value: 0 
        /// Example: load.skip=25
        /// 
        /// </remarks>
        [HttpGet("details-by-payer-type")]
        [Authorize]
        public async Task<IActionResult> GetCertificateDetailsByPayertype(
        [FromQuery] string PayerType, [FromQuery] DateTime? StartDate, [FromQuery] DateTime? EndDate, DataSourceLoadOptions loadOptions, CancellationToken cancellationToken)
        {
            // The payer type string is used verbatim, so differences in case or spacing produce
            // separate cache entries.
            var cacheKey = $"CertificateDetailsByPayertype_{PayerType}_{StartDate}_{EndDate}";
            // TaxCertificateId is the stable paging key, as in the revenue office list.
            loadOptions.PrimaryKey = ["TaxCertificateId"];
            var result = await _dataService.HandleQueryAsync<GetCertificateDetailsByPayerTypeQuery, Domain.TaxCertificates.TaxCertificate.TaxCertificateDTO>(cacheKey, new GetCertificateDetailsByPayerTypeQuery(PayerType, StartDate, EndDate), cancellationToken, loadOptions);
            return result;
        }


    }
}
