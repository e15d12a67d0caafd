/*
 * Exposes read-only tax-return reporting over HTTP, every action requiring an authenticated
 * caller. Each action follows the same path: it builds a key string from a fixed prefix and its
 * query values, wraps those values in an application query object, and passes key, query and
 * cancellation token to the injected data service. The service's result is returned unchanged, so
 * the response shape and status come from that service. List endpoints first set a primary-key
 * field on the request's load options and pass them along; single-object endpoints use
 * HandleObjectAsync with no load options.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using MIS.Api;
using MIS.Api.Helpers;
using MIS.Api.Utulity;
using MIS.Application.Abstractions.Authentication;
using MIS.Application.Taxreturns.GetAll;
using MIS.Application.Taxreturns.GetById;
using MIS.Application.Taxreturns.GetCombinedTaxReturnTrendsAsync;
using MIS.Application.Taxreturns.GetEmployerAnnualReturnsByAgentUtin;
using MIS.Application.Taxreturns.GetEmployerMonthlyReturnsByAgentUtinAndDateRange;
using MIS.Application.Taxreturns.GetFilingRates;
using MIS.Application.Taxreturns.GetMonthlyPayeeReturns;
using MIS.Application.Taxreturns.GetSummaryData;
using MIS.Application.Taxreturns.GetTaxAgentReturnsByAnnualPayeeAndDateRange;
using MIS.Application.Taxreturns.GetTaxAgentReturnsByMonthlyPayeeAndDateRange;
using MIS.Application.Taxreturns.GetTaxCategories;
using MIS.Application.Taxreturns.GetTaxCategoriesCombinedAsync;
using MIS.Application.Taxreturns.GetTaxOfficeReturnByDateRange;
using MIS.Application.Taxreturns.GetTaxPayersByAgentUtinDateRange;
using MIS.Application.Taxreturns.GetTaxPayersByRevenueIdDateRange;
using MIS.Application.Taxreturns.GetTaxReturnTrends;
using MIS.Application.Taxreturns.GetYearlyPayeeReturns;

namespace MIS.Api.Controllers.TaxReturns;

[ApiController]
[ApiVersion("1.0")]
[Route("api/v{version:apiVersion}/tax-returns")]
public class TaxReturnsController : ControllerBase
{
    /// <summary>
    /// Shared by every action; each request's work goes through this one service instance.
    /// </summary>
    private readonly IDataService _dataService;
    private readonly IUserContext _userContext;

    public TaxReturnsController(IDataService dataService, IUserContext userContext)
    {
        _dataService = dataService;
        _userContext = userContext;
    }

    /// <summary>
    /// Returns one record for a single taxpayer identifier.
    /// </summary>
    [HttpGet("by-id")]
    [Authorize]
    public async Task<IActionResult> GetTaxPayerById(
        [FromQuery] string taxPayerID,
        CancellationToken cancellationToken)
    {
        // The key has only the identifier, so "123" gives "TaxPayerById_123" and repeated requests
        // for it yield the same key.
        var cacheKey = $"TaxPayerById_{taxPayerID}";
        var result = await _dataService.HandleObjectAsync<GetTaxPayerByIdQuery, MIS.Domain.TaxReturns.TaxReturnDto>(
            cacheKey,
            new GetTaxPayerByIdQuery(taxPayerID),
            cancellationToken);

        return result;
    }

    /// <summary>
    /// Lists returns for one revenue office, optionally bounded by dates; any of the three values
    /// may be absent.
    /// </summary>
    [HttpGet("by-revenue-office")]
    [Authorize]
    public async Task<IActionResult> GetTaxPayersByRevenueOffice(
        [FromQuery] int? revenueOfficeId,
        [FromQuery] DateTime? startDate,
        [FromQuery] DateTime? endDate,
        DataSourceLoadOptions loadOptions,
        CancellationToken cancellationToken)
    {
        // Assigning a new array replaces any primary key bound from the request, so this field
        // always wins for this list.
        loadOptions.PrimaryKey = new[] { "TaxAgentReferenceNumber" };
        // Null values interpolate as nothing, so a request with no office and no dates gives
        // "TaxPayersByRevenueOffice___". Dates use the current culture's default formatting. Load
        // options are not in the key, so requests that differ only in paging, sorting or filtering
        // share it.
        var cacheKey = $"TaxPayersByRevenueOffice_{revenueOfficeId}_{startDate}_{endDate}";
        var result = await _dataService.HandleQueryAsync<
            GetTaxPayersByRevenueIdDateRangeQuery,
            MIS.Domain.TaxReturns.TaxReturnDto>(
                cacheKey,
                new GetTaxPayersByRevenueIdDateRangeQuery(revenueOfficeId, startDate, endDate),
                cancellationToken,
                loadOptions);

        return result;
    }

    /// <summary>
    /// Same shape as the revenue-office list, but filtered by an agent identifier string instead of
    /// an office number.
    /// </summary>
    [HttpGet("by-agent-utin")]
    [Authorize]
    public async Task<IActionResult> GetTaxPayersByAgentUtin(
        [FromQuery] string agentUtin,
        [FromQuery] DateTime? startDate,
        [FromQuery] DateTime? endDate,
        DataSourceLoadOptions loadOptions,
        CancellationToken cancellationToken)
    {
        // Uses the same key field as the revenue-office list, since both return the same DTO type.
        loadOptions.PrimaryKey = new[] { "TaxAgentReferenceNumber" };
        var cacheKey = $"TaxPayersByAgentUtin_{agentUtin}_{startDate}_{endDate}";
        var result = await _dataService.HandleQueryAsync<
            GetTaxPayersByAgentUtinDateRangeQuery,
            MIS.Domain.TaxReturns.TaxReturnDto>(
                cacheKey,
                new GetTaxPayersByAgentUtinDateRangeQuery(agentUtin, startDate, endDate),
                cancellationToken,
                loadOptions);

        return result;
    }

    /// <summary>
    /// Returns per-office summary rows for an optional date range rather than individual taxpayer
    /// rows.
    /// </summary>
    [HttpGet("office-returns")]
    [Authorize]
    public async Task<IActionResult> GetTaxOfficeReturns(
        [FromQuery] DateTime? startDate,
        [FromQuery] DateTime? endDate,
        DataSourceLoadOptions loadOptions,
        CancellationToken cancellationToken)
    {
        // Office summaries are keyed by office, unlike the taxpayer lists above.
        loadOptions.PrimaryKey = new[] { "TaxOfficeId" };
        var cacheKey = $"TaxOfficeReturns_{startDate}_{endDate}";
        var result = await _dataService.HandleQueryAsync<
            GetTaxOfficeReturnByDateRangeQuery,
            MIS.Domain.TaxReturns.TaxOfficeTaxReturnSummaryDto>(
                cacheKey,
                new GetTaxOfficeReturnByDateRangeQuery(startDate, endDate),
                cancellationToken,
                loadOptions);

        return result;
    }

    /// <summary>
    /// Takes no filter values; only the load options vary between calls.
    /// </summary>
    [HttpGet("all")]
    [Authorize]
    public async Task<IActionResult> GetAllTaxPayers(
        DataSourceLoadOptions loadOptions,
        CancellationToken cancellationToken)
    {
        loadOptions.PrimaryKey = new[] { "TaxAgentReferenceNumber" };
        // A constant key: every call to this endpoint produces the same key whatever load options
        // it sends.
        var cacheKey = "AllTaxPayers";
        var result = await _dataService.HandleQueryAsync<GetAllTaxPayersQuery, MIS.Domain.TaxReturns.TaxReturnDto>(
            cacheKey,
            new GetAllTaxPayersQuery(),
            cancellationToken,
            loadOptions);

        return result;
    }

    /// <summary>
    /// Both dates are non-nullable here, unlike the list endpoints, and the result is a single
    /// summary object.
    /// </summary>
    [HttpGet("summary")]
    [Authorize]
    public async Task<IActionResult> GetSummaryData(
        [FromQuery] DateTime startDate,
        [FromQuery] DateTime endDate,
        CancellationToken cancellationToken)
    {
        // Changing either date gives a different key; the two values are joined by an underscore.
        var cacheKey = $"SummaryData_{startDate}_{endDate}";
        var result = await _dataService.HandleObjectAsync<GetSummaryDataQuery, MIS.Domain.TaxReturns.SummaryData>(
            cacheKey,
            new GetSummaryDataQuery(startDate, endDate),
            cancellationToken);

        return result;
    }

    /// <summary>
    /// Called without load options, so no primary key is set and the service gets only key, query
    /// and token.
    /// </summary>
    [HttpGet("categories")]
    [Authorize]
    public async Task<IActionResult> GetTaxCategories(
        [FromQuery] DateTime startDate,
        [FromQuery] DateTime endDate,
        CancellationToken cancellationToken)
    {
        var cacheKey = $"TaxCategories_{startDate}_{endDate}";
        var result = await _dataService.HandleQueryAsync<GetTaxCategoriesQuery, MIS.Domain.TaxReturns.TaxCategoryDto>(
            cacheKey,
            new GetTaxCategoriesQuery(startDate, endDate),
            cancellationToken);

        return result;
    }

    /// <summary>
    /// Same pattern as categories: fixed date pair, no load options, a list of filing-rate rows.
    /// </summary>
    [HttpGet("filing-rates")]
    [Authorize]
    public async Task<IActionResult> GetFilingRates(
        [FromQuery] DateTime startDate,
        [FromQuery] DateTime endDate,
        CancellationToken cancellationToken)
    {
        var cacheKey = $"FilingRates_{startDate}_{endDate}";
        var result = await _dataService.HandleQueryAsync<GetFilingRatesQuery, MIS.Domain.TaxReturns.FilingRateDto>(
            cacheKey,
            new GetFilingRatesQuery(startDate, endDate),
            cancellationToken);

        return result;
    }

    /// <summary>
    /// Returns a single trend object for the date pair, so it uses the object handler rather than
    /// the list handler.
    /// </summary>
    [HttpGet("trends")]
    [Authorize]
    public async Task<IActionResult> GetTaxReturnTrends(
        [FromQuery] DateTime startDate,
        [FromQuery] DateTime endDate,
        CancellationToken cancellationToken)
    {
        var cacheKey = $"TaxReturnTrends_{startDate}_{endDate}";
        var result = await _dataService.HandleObjectAsync<GetTaxReturnTrendsQuery, MIS.Domain.TaxReturns.TaxTrendDto>(
            cacheKey,
            new GetTaxReturnTrendsQuery(startDate, endDate),
            cancellationToken);

        return result;
    }

    /// <summary>
    /// Uses the monthly payee-returns query but returns the same office-summary DTO and primary key
    /// as the plain office-returns endpoint.
    /// </summary>
    [HttpGet("office-returns/monthly")]
    [Authorize]
    public async Task<IActionResult> GetMonthlyTaxOfficeReturns(
        [FromQuery] DateTime? startDate,
        [FromQuery] DateTime? endDate,
        DataSourceLoadOptions loadOptions,
        CancellationToken cancellationToken)
    {
        loadOptions.PrimaryKey = new[] { "TaxOfficeId" };
        // The "Monthly" prefix keeps this key apart from the plain office-returns key for the same
        // dates.
        var cacheKey = $"MonthlyTaxOfficeReturns_{startDate}_{endDate}";
        var result = await _dataService.HandleQueryAsync<
            GetMonthlyPayeeReturnsQuery,
            MIS.Domain.TaxReturns.TaxOfficeTaxReturnSummaryDto>(
                cacheKey,
                new GetMonthlyPayeeReturnsQuery(startDate, endDate),
                cancellationToken,
                loadOptions);

        return result;
    }

    /// <summary>
    /// Yearly counterpart of the monthly office endpoint; only the query type and key prefix
    /// differ.
    /// </summary>
    [HttpGet("office-returns/yearly")]
    [Authorize]
    public async Task<IActionResult> GetYearlyTaxOfficeReturns(
        [FromQuery] DateTime? startDate,
        [FromQuery] DateTime? endDate,
        DataSourceLoadOptions loadOptions,
        CancellationToken cancellationToken)
    {
        loadOptions.PrimaryKey = new[] { "TaxOfficeId" };
        // The "Yearly" prefix separates these keys from the monthly ones for identical dates.
        var cacheKey = $"YearlyTaxOfficeReturns_{startDate}_{endDate}";
        var result = await _dataService.HandleQueryAsync<
            GetYearlyPayeeReturnsQuery,
            MIS.Domain.TaxReturns.TaxOfficeTaxReturnSummaryDto>(
                cacheKey,
                new GetYearlyPayeeReturnsQuery(startDate, endDate),
                cancellationToken,
                loadOptions);

        return result;
    }

    // Tax Agent endpoints
    [HttpGet("tax-agent/monthly-returns")]
    [Authorize]
    public async Task<IActionResult> GetTaxAgentReturnsByMonthlyPayeeAndDateRangeAsync(
        [FromQuery] int revenueOfficeId,
        [FromQuery] int taxYear,
        [FromQuery] DateTime? startDate,
        [FromQuery] DateTime? endDate,
        DataSourceLoadOptions loadOptions,
        CancellationToken cancellationToken)
    {
        // Agent rows are keyed by the agent identifier field.
        loadOptions.PrimaryKey = new[] { "TaxAgentUtin" };
        // The tax year is joined with a hyphen, not an underscore; office 7 with no dates gives
        // "TaxAgentMonthlyReturns_7__-" followed by the year.
        var cacheKey = $"TaxAgentMonthlyReturns_{revenueOfficeId}_{startDate}_{endDate}-{taxYear}";
        var result = await _dataService.HandleQueryAsync<
            GetTaxAgentReturnsByMonthlyPayeeAndDateRangeQuery,
            MIS.Domain.TaxReturns.TaxAgentSummaryDto>(
                cacheKey,
                new GetTaxAgentReturnsByMonthlyPayeeAndDateRangeQuery(revenueOfficeId, startDate, endDate, taxYear),
                cancellationToken,
                loadOptions);

        return result;
    }

    /// <summary>
    /// Annual counterpart of the monthly agent endpoint, with the same parameters, key layout and
    /// DTO type.
    /// </summary>
    [HttpGet("tax-agent/annual-returns")]
    [Authorize]
    public async Task<IActionResult> GetTaxAgentReturnsByAnnualPayeeAndDateRangeAsync(
        [FromQuery] int revenueOfficeId,
        [FromQuery] int taxYear,
        [FromQuery] DateTime? startDate,
        [FromQuery] DateTime? endDate,
        DataSourceLoadOptions loadOptions,
        CancellationToken cancellationToken)
    {
        loadOptions.PrimaryKey = new[] { "TaxAgentUtin" };
        // The "Annual" prefix keeps these keys apart from the monthly ones built from the same
        // values.
        var cacheKey = $"TaxAgentAnnualReturns_{revenueOfficeId}_{startDate}_{endDate}-{taxYear}";
        var result = await _dataService.HandleQueryAsync<
            GetTaxAgentReturnsByAnnualPayeeAndDateRangeQuery,
            MIS.Domain.TaxReturns.TaxAgentSummaryDto>(
                cacheKey,
                new GetTaxAgentReturnsByAnnualPayeeAndDateRangeQuery(revenueOfficeId, startDate, endDate, taxYear),
                cancellationToken,
                loadOptions);

        return result;
    }

    // Employer endpoints
    [HttpGet("employer/monthly-returns-by-agent")]
    [Authorize]
    public async Task<IActionResult> GetEmployerMonthlyReturnsByAgentUtinAndDateRangeAsync(
        [FromQuery] DateTime? startDate,
        [FromQuery] DateTime? endDate,
        [FromQuery] string agentUtin,
        [FromQuery] int taxYear,
        DataSourceLoadOptions loadOptions,
        CancellationToken cancellationToken)
    {
        // Employer rows use a serial number as their key field rather than an identifier from the
        // query.
        loadOptions.PrimaryKey = new[] { "SerialNumber" };
        // Agent identifier, dates and tax year all go into the key, so each combination is
        // separate; the year again follows a hyphen.
        var cacheKey = $"EmployerMonthlyReturnsByAgentUtin_{agentUtin}_{startDate}_{endDate}-{taxYear}";
        var result = await _dataService.HandleQueryAsync<
            GetEmployerMonthlyReturnsByAgentUtinAndDateRangeQuery,
            MIS.Domain.TaxReturns.EmployerMonthlyReturnSummaryDto>(
                cacheKey,
                new GetEmployerMonthlyReturnsByAgentUtinAndDateRangeQuery(startDate, endDate, agentUtin, taxYear),
                cancellationToken,
                loadOptions);

        return result;
    }

    /// <summary>
    /// Annual counterpart of the employer monthly endpoint, using a different query and summary
    /// DTO.
    /// </summary>
    [HttpGet("employer/annual-returns-by-agent")]
    [Authorize]
    public async Task<IActionResult> GetEmployerAnnualReturnsByAgentUtinAsync(
        [FromQuery] DateTime? startDate,
        [FromQuery] DateTime? endDate,
        [FromQuery] string agentUtin,
        [FromQuery] int taxYear,
        DataSourceLoadOptions loadOptions,
        CancellationToken cancellationToken)
    {
        loadOptions.PrimaryKey = new[] { "SerialNumber" };
        // Differs from the monthly employer key only in its prefix.
        var cacheKey = $"EmployerAnnualReturnsByAgentUtin_{agentUtin}_{startDate}_{endDate}-{taxYear}";
        var result = await _dataService.HandleQueryAsync<
            GetEmployerAnnualReturnsByAgentUtinQuery,
            MIS.Domain.TaxReturns.EmployerAnnualReturnSummaryDto>(
                cacheKey,
                new GetEmployerAnnualReturnsByAgentUtinQuery(startDate, endDate, agentUtin, taxYear),
                cancellationToken,
                loadOptions);

        return result;
    }

    // Combined endpoints
    [HttpGet("categories/combined")]
    [Authorize]
    public async Task<IActionResult> GetTaxCategoriesCombinedAsync(
        [FromQuery] DateTime? startDate,
        [FromQuery] DateTime? endDate,
        CancellationToken cancellationToken)
    {
        // A distinct prefix keeps these keys from the plain categories endpoint's keys for the
        // same dates.
        var cacheKey = $"TaxCategoriesCombined_{startDate}_{endDate}";
        var result = await _dataService.HandleQueryAsync<GetTaxCategoriesCombinedQuery, MIS.Domain.TaxReturns.TaxCategoryDto>(
            cacheKey,
            new GetTaxCategoriesCombinedQuery(startDate, endDate),
            cancellationToken);

        return result;
    }

    /// <summary>
    /// Returns one combined trend response object for optional dates through the object handler.
    /// </summary>
    [HttpGet("trends/combined")]
    [Authorize]
    public async Task<IActionResult> GetCombinedTaxReturnTrendsAsync(
        [FromQuery] DateTime? startDate,
        [FromQuery] DateTime? endDate,
        CancellationToken cancellationToken)
    {
        // With both dates absent the key is "CombinedTaxReturnTrends__".
        var cacheKey = $"CombinedTaxReturnTrends_{startDate}_{endDate}";
        var result = await _dataService.HandleObjectAsync<
            GetCombinedTaxReturnTrendsQuery,
            MIS.Domain.TaxReturns.MonthlyReturnTrendResponseCombined>(
                cacheKey,
                new GetCombinedTaxReturnTrendsQuery(startDate, endDate),
                cancellationToken);

        return result;
    }
}
