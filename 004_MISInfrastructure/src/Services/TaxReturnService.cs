/*
 * Answers tax return reporting queries (taxpayer lookups, revenue office and agent summaries,
 * monthly and yearly payee breakdowns, category, filing-rate and trend figures, and filterable
 * listings) by passing them to the injected repository. Methods get their agency scope in
 * different ways. Several read the agency and location codes from the user context just before the
 * call, and others take both arrays from the caller. The by-id, get-all and employer-by-agent
 * queries pass no codes, and the filter-based ones pass filter objects. Neither dependency is
 * changed, so the class keeps no state of its own between calls.
 */
using MIS.Domain.TaxReturns;
using MIS.Application.Taxreturns;
using MIS.Application.Abstractions.Authentication;

namespace MIS.Infrastructure.Services
{

    public class TaxReturnService(ITaxReturnRepository taxReturnRepository, IUserContext userContext) : ITaxReturnService
    {
        private readonly ITaxReturnRepository _taxReturnRepository = taxReturnRepository;
        /// <summary>
        /// Supplies the agency and location code arrays that the context-scoped methods forward.
        /// They are read on every call rather than cached, so they reflect the context at the
        /// moment the method runs.
        /// </summary>
        private readonly IUserContext _userContext = userContext;

        /// <summary>
        /// This lookup by taxpayer id passes no agency or location codes, unlike the date-range
        /// methods below.
        /// </summary>
        public async Task<TaxReturnDto> GetTaxPayerByIdAsync(string taxPayerID)
        => await _taxReturnRepository.GetByIdAsync(taxPayerID);

        public async Task<IEnumerable<TaxReturnDto>> GetTaxPayersByRevenueIdDateRangeAsync(int? revenueOfficeId, DateTime? startDate, DateTime? endDate)
        {
            // Both code arrays are fetched from the user context here, so the caller has no say in
            // the scope. The repository receives them together with the revenue office id and the
            // dates.
            var agencyCodes = _userContext.UserAgencyCodes();
            var agencyLocations = _userContext.UserLocationCodes();
            return await _taxReturnRepository.GetTaxReturnsByRevenueIdDateRangeAsync(revenueOfficeId, startDate, endDate, agencyCodes, agencyLocations);
        }

        public async Task<IEnumerable<TaxReturnDto>> GetTaxPayersByAgentUtinDateRangeAsync(string agentUtin, DateTime? startDate, DateTime? endDate)
        {
            var agencyCodes = _userContext.UserAgencyCodes();
            var agencyLocations = _userContext.UserLocationCodes();
            return await _taxReturnRepository.GetTaxPayersByAgentUtinDateRangeAsync(agentUtin, startDate, endDate, agencyCodes, agencyLocations);
        }

        public async Task<IEnumerable<TaxOfficeTaxReturnSummaryDto>> GetTaxOfficeReturnByDateRangeAsync(DateTime? startDate, DateTime? endDate)
        {
            var agencyCodes = _userContext.UserAgencyCodes();
            var agencyLocations = _userContext.UserLocationCodes();
            return await _taxReturnRepository.GetTaxOfficeReturnsByDateRangeAsync(startDate, endDate, agencyCodes, agencyLocations);
        }

        /// <summary>
        /// No dates and no agency scope are passed, so the result is whatever the repository
        /// returns for all records.
        /// </summary>
        public async Task<IEnumerable<TaxReturnDto>> GetAllTaxPayersAsync()
        => await _taxReturnRepository.GetAllAsync();

        /// <summary>
        /// Unlike the other context-scoped summaries, both dates are required here, but the scope
        /// still comes from the user context.
        /// </summary>
        public async Task<SummaryData> GetSummaryDataAsync(DateTime startDate, DateTime endDate)
        {
            var agencyCodes = _userContext.UserAgencyCodes();
            var agencyLocations = _userContext.UserLocationCodes();
            return await _taxReturnRepository.GetSummaryDataAsync(startDate, endDate, agencyCodes, agencyLocations);
        }

        /// <summary>
        /// The scope arrays come from the caller rather than the user context, so the caller
        /// decides which agencies and locations are included. The same holds for the filing-rate,
        /// trend, agent payee and combined methods.
        /// </summary>
        public async Task<IEnumerable<TaxCategoryDto>> GetTaxCategoriesAsync(DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
        {
            return await _taxReturnRepository.GetTaxCategoriesAsync(startDate, endDate, agencyCodes, agencyLocations);
        }

        public async Task<IEnumerable<FilingRateDto>> GetFilingRatesAsync(DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
        {
            return await _taxReturnRepository.GetFilingRatesAsync(startDate, endDate, agencyCodes, agencyLocations);
        }

        public async Task<TaxTrendDto> GetTaxReturnTrendsAsync(DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
        {
            return await _taxReturnRepository.GetTaxReturnTrendsAsync(startDate, endDate, agencyCodes, agencyLocations);
        }

        public async Task<IEnumerable<TaxOfficeTaxReturnSummaryDto>> GetTaxOfficeReturnsByMonthlyPayeeAndDateRangeAsync(DateTime? startDate, DateTime? endDate)
        {
            var agencyCodes = _userContext.UserAgencyCodes();
            var agencyLocations = _userContext.UserLocationCodes();
            return await _taxReturnRepository.GetTaxOfficeReturnsByMonthlyPayeeAndDateRangeAsync(startDate, endDate, agencyCodes, agencyLocations);
        }

        public async Task<IEnumerable<TaxOfficeTaxReturnSummaryDto>> GetTaxOfficeReturnsByYearlyPayeeAndDateRangeAsync(DateTime? startDate, DateTime? endDate)
        {
            var agencyCodes = _userContext.UserAgencyCodes();
            var agencyLocations = _userContext.UserLocationCodes();
            return await _taxReturnRepository.GetTaxOfficeReturnsByYearlyPayeeAndDateRangeAsync(startDate, endDate, agencyCodes, agencyLocations);
        }

        /// <summary>
        /// revenueOfficeId and taxYear are non-nullable, so an office and a year must always be
        /// given, while the dates stay optional.
        /// </summary>
        public async Task<IEnumerable<TaxAgentSummaryDto>> GetTaxAgentReturnsByMonthlyPayeeAndDateRangeAsync(int revenueOfficeId, int taxYear, DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
        {
            return await _taxReturnRepository.GetTaxAgentReturnsByMonthlyPayeeAndDateRangeAsync(revenueOfficeId, taxYear, startDate, endDate, agencyCodes, agencyLocations);
        }

        public async Task<IEnumerable<TaxAgentSummaryDto>> GetTaxAgentReturnsByAnnualPayeeAndDateRangeAsync(int revenueOfficeId, int taxYear, DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
        {
            return await _taxReturnRepository.GetTaxAgentReturnsByAnnualPayeeAndDateRangeAsync(revenueOfficeId, taxYear, startDate, endDate, agencyCodes, agencyLocations);
        }

        /// <summary>
        /// Results are narrowed only by agent UTIN, tax year and dates. No agency or location codes
        /// are forwarded.
        /// </summary>
        public async Task<IEnumerable<EmployerAnnualReturnSummaryDto>> GetEmployerAnnualReturnsByAgentUtinAsync(DateTime? startDate, DateTime? endDate, string agentUtin, int taxYear)
        {
            return await _taxReturnRepository.GetEmployerAnnualReturnsByAgentUtinAsync(startDate, endDate, agentUtin, taxYear);
        }

        public async Task<IEnumerable<EmployerMonthlyReturnSummaryDto>> GetEmployerMonthlyReturnsByAgentUtinAndDateRangeAsync(DateTime? startDate, DateTime? endDate, string agentUtin, int taxYear)
        {
            return await _taxReturnRepository.GetEmployerMonthlyReturnsByAgentUtinAndDateRangeAsync(startDate, endDate, agentUtin, taxYear);
        }

        /// <summary>
        /// The await only resolves the repository task to a query. The query itself does not run
        /// until the caller enumerates it.
        /// </summary>
        public async Task<IQueryable<TaxReturnDto>> AllTaxReturnFilterRecords(TaxReturnFilter filter) {
            return await _taxReturnRepository.AllTaxReturnFilterRecords(filter);
        }

        /// <summary>
        /// The tax return filter and the taxpayer archive filter are both passed through unchanged
        /// for the repository to apply.
        /// </summary>
        public async Task<IEnumerable<TaxReturnDto>> TaxReturnsAsync(TaxReturnFilter filter, Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs.TaxPayerArchiveFilter taxPayerArchiveFilter)
            => await _taxReturnRepository.TaxReturnsAsync(filter, taxPayerArchiveFilter);

        public async Task<IEnumerable<TaxCategoryDto>> GetTaxCategoriesCombinedAsync(DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
        {
            return await _taxReturnRepository.GetTaxCategoriesCombinedAsync(startDate, endDate, agencyCodes, agencyLocations);
        }

        public async Task<MonthlyReturnTrendResponseCombined> GetCombinedTaxReturnTrendsAsync(DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
        {
            return await _taxReturnRepository.GetCombinedTaxReturnTrendsAsync(startDate, endDate, agencyCodes, agencyLocations);
        }

    }
}
