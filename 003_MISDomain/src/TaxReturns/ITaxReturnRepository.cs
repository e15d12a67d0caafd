/*
 * Declares read and report access to tax returns, served as TaxReturnDto and other DTOs rather
 * than entities. Most queries share an optional start and end date plus nullable agency codes and
 * locations. Some narrow further by revenue office, agent UTIN or tax year. Results include
 * dashboard summaries and trends, per-office and per-agent breakdowns in monthly and yearly forms,
 * and filter-driven lists, one of which also takes a TaxPayerArchiveFilter. The cache and save
 * steps are the only members that take a CancellationToken.
 */
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.TaxReturns.DirectAssessments;

namespace MIS.Domain.TaxReturns;

public interface ITaxReturnRepository
{
    /// <summary>
    /// This is the only member that returns a composable query; the TaxReturnFilter shapes it
    /// before the caller adds more operators.
    /// </summary>
    Task<IQueryable<TaxReturnDto>> AllTaxReturnFilterRecords(TaxReturnFilter filter);

    /// <summary>
    /// Keyed by a taxpayer id string and returns a DTO, not an entity.
    /// </summary>
    Task<TaxReturnDto> GetByIdAsync(string taxPayerID);
    /// <summary>
    /// revenueOfficeId is nullable here, while the agent breakdowns below require an int office id
    /// and a tax year.
    /// </summary>
    Task<IEnumerable<TaxReturnDto>> GetTaxReturnsByRevenueIdDateRangeAsync(int? revenueOfficeId, DateTime? startDate, DateTime? endDate, string[]? agencyCodes, string[]? agencyLocations);
    Task<IEnumerable<TaxReturnDto>> GetTaxPayersByAgentUtinDateRangeAsync(string agentUtin, DateTime? startDate, DateTime? endDate, string[]? agencyCodes, string[]? agencyLocations);
    Task<IEnumerable<TaxOfficeTaxReturnSummaryDto>> GetTaxOfficeReturnsByDateRangeAsync(DateTime? startDate, DateTime? endDate, string[]? agencyCodes, string[]? agencyLocations);

    Task<IEnumerable<TaxReturnDto>> GetAllAsync();

    //Report 

    Task<SummaryData> GetSummaryDataAsync(DateTime? startDate, DateTime? endDate, string[]? agencyCodes, string[]? agencyLocations);
    Task<IEnumerable<TaxCategoryDto>> GetTaxCategoriesAsync(DateTime? startDate, DateTime? endDate, string[]? agencyCodes, string[]? agencyLocations);
    Task<IEnumerable<FilingRateDto>> GetFilingRatesAsync(DateTime? startDate, DateTime? endDate, string[]? agencyCodes, string[]? agencyLocations);
    Task<TaxTrendDto> GetTaxReturnTrendsAsync(DateTime? startDate, DateTime? endDate, string[]? agencyCodes, string[]? agencyLocations);
    Task<IEnumerable<TaxOfficeTaxReturnSummaryDto>> GetTaxOfficeReturnsByMonthlyPayeeAndDateRangeAsync(DateTime? startDate, DateTime? endDate, string[]? agencyCodes, string[]? agencyLocations);
    Task<IEnumerable<TaxOfficeTaxReturnSummaryDto>> GetTaxOfficeReturnsByYearlyPayeeAndDateRangeAsync(DateTime? startDate, DateTime? endDate, string[]? agencyCodes, string[]? agencyLocations);
    /// <summary>
    /// The monthly and annual agent breakdowns take the same parameters. revenueOfficeId and
    /// taxYear are required; the date window and agency scope are optional.
    /// </summary>
    Task<IEnumerable<TaxAgentSummaryDto>> GetTaxAgentReturnsByMonthlyPayeeAndDateRangeAsync(int revenueOfficeId, int taxYear, DateTime? startDate, DateTime? endDate, string[]? agencyCodes, string[]? agencyLocations);
    Task<IEnumerable<TaxAgentSummaryDto>> GetTaxAgentReturnsByAnnualPayeeAndDateRangeAsync(int revenueOfficeId, int taxYear, DateTime? startDate, DateTime? endDate, string[]? agencyCodes, string[]? agencyLocations);
    /// <summary>
    /// Employer return summaries are keyed by agentUtin and taxYear only, with no agency code or
    /// location scope.
    /// </summary>
    Task<IEnumerable<EmployerAnnualReturnSummaryDto>> GetEmployerAnnualReturnsByAgentUtinAsync(DateTime? startDate, DateTime? endDate, string agentUtin, int taxYear);
    Task<IEnumerable<EmployerMonthlyReturnSummaryDto>> GetEmployerMonthlyReturnsByAgentUtinAndDateRangeAsync(DateTime? startDate, DateTime? endDate, string agentUtin, int taxYear);
    Task CacheTaxReturnsAsync(CancellationToken cancellationToken);
    Task SaveTaxReturnsAsync(CancellationToken cancellationToken);
    /// <summary>
    /// Combines a TaxReturnFilter with a TaxPayerArchiveFilter and returns awaited results without
    /// taking a token.
    /// </summary>
    Task<IEnumerable<TaxReturnDto>> TaxReturnsAsync(TaxReturnFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter);
    /// <summary>
    /// These are combined forms of the category and trend queries with the same four scope
    /// parameters. The trend result has its own MonthlyReturnTrendResponseCombined type.
    /// </summary>
    Task<IEnumerable<TaxCategoryDto>> GetTaxCategoriesCombinedAsync(DateTime? startDate, DateTime? endDate, string[]? agencyCodes, string[]? agencyLocations);
    Task<MonthlyReturnTrendResponseCombined> GetCombinedTaxReturnTrendsAsync(DateTime? startDate, DateTime? endDate, string[]? agencyCodes, string[]? agencyLocations);
}
