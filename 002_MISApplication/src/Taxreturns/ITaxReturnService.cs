/*
 * Declares the tax-return service. It covers filterable queries and lookups of returns by
 * taxpayer, revenue office, agent UTIN or date range. It also provides summaries, categories,
 * filing rates and trends, plus monthly and yearly payee return summaries per tax office, tax
 * agent and employer. Most reads take nullable start and end dates, and the dashboard reads also
 * take agency codes and locations.
 */
using MIS.Domain.TaxReturns;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;

namespace MIS.Application.Taxreturns;

public interface ITaxReturnService
{

    /// <summary>
    /// Returns an IQueryable inside a task, so the filtering can be extended before the query runs.
    /// </summary>
    Task<IQueryable<TaxReturnDto>> AllTaxReturnFilterRecords(TaxReturnFilter filter);


    Task<TaxReturnDto?> GetTaxPayerByIdAsync(string taxPayerID);
    /// <summary>
    /// revenueOfficeId is nullable here, while the tax-agent summary members below require an int
    /// office id.
    /// </summary>
    Task<IEnumerable<TaxReturnDto>?> GetTaxPayersByRevenueIdDateRangeAsync(
    int? revenueOfficeId, DateTime? startDate, DateTime? endDate);

    Task<IEnumerable<TaxReturnDto>?> GetTaxPayersByAgentUtinDateRangeAsync(
    string agentUtin,
    DateTime? startDate,
    DateTime? endDate);

    Task<IEnumerable<TaxOfficeTaxReturnSummaryDto>> GetTaxOfficeReturnByDateRangeAsync(
        DateTime? startDate, DateTime? endDate);

    Task<IEnumerable<TaxReturnDto>?> GetAllTaxPayersAsync();

    /// <summary>
    /// Unlike the other date-range members, both dates are required here.
    /// </summary>
    Task<SummaryData?> GetSummaryDataAsync(DateTime startDate, DateTime endDate);

    Task<IEnumerable<TaxCategoryDto>?> GetTaxCategoriesAsync(
        DateTime? startDate,
        DateTime? endDate,
        string[] agencyCodes,
        string[] agencyLocations);

    Task<IEnumerable<FilingRateDto>?> GetFilingRatesAsync(
        DateTime? startDate,
        DateTime? endDate,
        string[] agencyCodes,
        string[] agencyLocations);

    Task<TaxTrendDto?> GetTaxReturnTrendsAsync(
    DateTime? startDate,
    DateTime? endDate,
        string[] agencyCodes,
        string[] agencyLocations);
    Task<IEnumerable<TaxOfficeTaxReturnSummaryDto>?> GetTaxOfficeReturnsByMonthlyPayeeAndDateRangeAsync(DateTime? startDate,
    DateTime? endDate);


    Task<IEnumerable<TaxOfficeTaxReturnSummaryDto>?> GetTaxOfficeReturnsByYearlyPayeeAndDateRangeAsync(
        DateTime? startDate,
        DateTime? endDate);


    /// <summary>
    /// Takes an office id and a tax year together with the date range and agency scope; the annual
    /// variant below has the same parameters.
    /// </summary>
    Task<IEnumerable<TaxAgentSummaryDto>?> GetTaxAgentReturnsByMonthlyPayeeAndDateRangeAsync(
        int revenueOfficeId,
        int taxYear,
        DateTime? startDate,
        DateTime? endDate,
        string[] agencyCodes,
        string[] agencyLocations);

    Task<IEnumerable<TaxAgentSummaryDto>?> GetTaxAgentReturnsByAnnualPayeeAndDateRangeAsync(
        int revenueOfficeId,
        int taxYear,
        DateTime? startDate,
        DateTime? endDate,
        string[] agencyCodes,
        string[] agencyLocations);

    /// <summary>
    /// The annual employer result is nullable, while the monthly employer member below returns a
    /// non-nullable sequence with the same parameters.
    /// </summary>
    Task<IEnumerable<EmployerAnnualReturnSummaryDto>?> GetEmployerAnnualReturnsByAgentUtinAsync(
        DateTime? startDate,
        DateTime? endDate,
        string agentUtin,
        int taxYear);

    Task<IEnumerable<EmployerMonthlyReturnSummaryDto>> GetEmployerMonthlyReturnsByAgentUtinAndDateRangeAsync(DateTime? startDate, DateTime? endDate, string agentUtin, int taxYear);
    /// <summary>
    /// Pairs a tax-return filter with a taxpayer-archive filter, the same pairing the certificate
    /// and withholding services use.
    /// </summary>
    Task<IEnumerable<TaxReturnDto>?> TaxReturnsAsync(
            TaxReturnFilter filter,
            TaxPayerArchiveFilter taxPayerArchiveFilter);


    Task<IEnumerable<TaxCategoryDto>?> GetTaxCategoriesCombinedAsync(
    DateTime? startDate,
    DateTime? endDate,
    string[] agencyCodes,
    string[] agencyLocations);


    Task<MonthlyReturnTrendResponseCombined?> GetCombinedTaxReturnTrendsAsync(
    DateTime? startDate,
    DateTime? endDate,
    string[] agencyCodes,
    string[] agencyLocations);
}
