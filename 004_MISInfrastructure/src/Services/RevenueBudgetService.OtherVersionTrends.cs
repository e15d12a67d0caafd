using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.Collection.DTOs;
using Microsoft.EntityFrameworkCore;

namespace MIS.Infrastructure.Services;

public partial class RevenueBudgetService : MIS.Domain.Budgets.RevenueBudget.IRevenueBudgetService
{
    // This method now returns data for the simplified table structure
    public async Task<IQueryable<RevenueBudgetDetailDto>> GetRevenueBudgetVsActualIQueryable(
        int fiscalYear, string[] agencyCodes)
    {
        // Get actual results from CollectionReports - using simpler structure for the table
        var actualCollectionsQuery = await _collectionReportRepo.GetCollectionReportsIQueriableAsync(
            new CollectionFilter
            {
                Year = fiscalYear,
                AgencyCodes = agencyCodes
            }).ConfigureAwait(false);

        // Get budget projections
        var budgetQuery = await _revenueBudgetRepo.GetFiltrableAllQAsync(
            new MIS.Domain.Budgets.TaxOffice.DTO.BudgetFilter
            {
                FiscalYear = fiscalYear,
                AgencyCodes = agencyCodes
            }).ConfigureAwait(false);

        // Group by AgencyCode to get necessary data
        var actualCollectionsGrouped = actualCollectionsQuery
            .GroupBy(c => new { c.AgencyCode })
            .Select(g => new
            {
                g.Key.AgencyCode,
                ActualRevenue = g.Sum(c => c.Amount)
            })
            .ToList();

        var budgetProjectionsGrouped = budgetQuery
            .GroupBy(b => new { b.AgencyCode })
            .Select(g => new
            {
                g.Key.AgencyCode,
                FiscalYear = fiscalYear,
                ProjectedRevenue = g.Sum(b => b.ProjectedRevenue)
            })
            .ToList();

        //  Fetch all AgencyCode -> AgencyName mappings
        var collectionAgencies = await _collectionAgencyRepository.GetAllAsync();
        // ToDictionary throws if two agencies share an AgencyCode, so codes must be unique in the
        // agency list.
        var agencyNamesDict = collectionAgencies.ToDictionary(k => k.AgencyCode, v => v.AgencyName);

        // Convert to dictionaries for easier lookup
        var actualCollectionsDict = actualCollectionsGrouped.ToDictionary(c => c.AgencyCode);
        var budgetProjectionsDict = budgetProjectionsGrouped.ToDictionary(b => b.AgencyCode);

        // Merge results for all agencies found in either collection
        var results = new List<RevenueBudgetDetailDto>();
        // The union of both key sets keeps agencies that have collections but no budget, and
        // agencies that have a budget but no collections.
        var allAgencyCodes = actualCollectionsDict.Keys.Concat(budgetProjectionsDict.Keys).Distinct();

        foreach (var agencyCode in allAgencyCodes)
        {
            // A missing side stays null and becomes 0 below, so each row always has both figures.
            var actual = actualCollectionsDict.ContainsKey(agencyCode) ? actualCollectionsDict[agencyCode] : null;
            var budget = budgetProjectionsDict.ContainsKey(agencyCode) ? budgetProjectionsDict[agencyCode] : null;
            // Agencies missing from the name lookup are labelled "Unknown Agency" rather than
            // dropped.
            var agencyName = agencyNamesDict.ContainsKey(agencyCode) ? agencyNamesDict[agencyCode] : "Unknown Agency";

            // Variance is projected minus actual. For example, 1000 projected and 800 collected
            // gives 200, so a positive value means collections fell short of the projection.
            var detailDto = new RevenueBudgetDetailDto
            {
                AgencyCode = agencyCode,
                FiscalYear = fiscalYear.ToString(),
                AgencyName = agencyName,
                ProjectedRevenue = budget?.ProjectedRevenue ?? 0,
                ActualRevenue = actual?.ActualRevenue ?? 0,
                Variance = (budget?.ProjectedRevenue ?? 0) - (actual?.ActualRevenue ?? 0)
            };

            results.Add(detailDto);
        }

        // The rows are already in memory, so further LINQ on this IQueryable runs in memory, not
        // in the database.
        return results.AsQueryable();
    }

    /// <summary>
    /// A null or empty code array returns every agency instead of none.
    /// </summary>
    public async Task<List<ATaxAgency>> GetATaxAgenciesByAgencyCodes(string[] agencyCodes)
    {
        // Get all agencies first
        var allAgencies = await _collectionAgencyRepository.GetAllAsync();

        IEnumerable<MIS.Domain.Collections.Collection.CollectionAgency> filteredAgencies;

        // Filter based on agency codes
        if (agencyCodes == null || agencyCodes.Length == 0)
        {
            // Return all agencies if no specific agency codes are provided
            filteredAgencies = allAgencies;
        }
        else
        {
            // Filter agencies by the provided agency codes
            filteredAgencies = allAgencies.Where(agency => agencyCodes.Contains(agency.AgencyCode));
        }

        // Map to ATaxAgency DTOs
        var result = filteredAgencies.Select(agency => new ATaxAgency
        {
            AgencyCode = agency.AgencyCode,
            AgencyName = agency.AgencyName
        }).ToList();

        return result;
    }
    /// <summary>
    /// Each month in the range gets the whole yearly projection, not a twelfth of it, and
    /// ActualRevenue is always 0. For example, 2023-11-15 to 2024-02-10 gives (1*12)+2-11+1 = 4
    /// months, 2023-11 through 2024-02. The day of the month is ignored. A dateTo in an earlier
    /// month than dateFrom gives a negative count, and Enumerable.Range then throws. Years with no
    /// budget rows produce no months.
    /// </summary>
    public async Task<List<MonthlyRevenue>> GetMonthlyRevenueTrends(DateTime dateFrom, DateTime dateTo, string[] agencyCodes)
    {
        // Use the filtrable repository to get revenue budget data within the specified year range
        var budgetQuery = await _revenueBudgetRepo.GetFiltrableAllQAsync(
            new MIS.Domain.Budgets.TaxOffice.DTO.BudgetFilter
            {
                AgencyCodes = agencyCodes,
                FromYear = dateFrom.Year,
                ToYear = dateTo.Year
            });

        // Group by year to get projected revenue by fiscal year
        var result = await budgetQuery
            .GroupBy(b => b.FiscalYear)
            .Select(g => new
            {
                Year = g.Key,
                Sum = g.Sum(b => b.ProjectedRevenue)
            })
            .ToListAsync();

        // Build the months within the date range
        var months = Enumerable.Range(0, ((dateTo.Year - dateFrom.Year) * 12) + dateTo.Month - dateFrom.Month + 1)
            .Select(i => new { Year = dateFrom.AddMonths(i).Year, Month = dateFrom.AddMonths(i).Month})
            .ToList();

        // For each year in range, assign the yearly projection to each of its months
        var monthlyResults = result
            .SelectMany(r => months
                .Where(m => r.Year == m.Year)
                .Select(m => new MonthlyRevenue
                {
                    Month = $"{m.Year}-{m.Month:D2}", // Format as YYYY-MM
                    ProjectedRevenue = r.Sum,
                    ActualRevenue = 0
                }))
            .ToList();

        // Months are ordered first by the order of the grouped years, then by calendar order
        // within each year.
        return monthlyResults;
    }

    /// <summary>
    /// Revenue holds only the projected figure, so agencies that have collections but no budget
    /// appear with Revenue 0. One row is returned per agency for the single fiscal year.
    /// </summary>
    public async Task<List<YearlyRevenue>> GetYearlyRevenueTrends(int fiscalYear, string[] agencyCodes)
    {
        var allAgencies = await _collectionAgencyRepository.GetAllAsync();
        // This throws on duplicate AgencyCode values, as in the budget-versus-actual method.
        var agencyNameMap = allAgencies.ToDictionary(a => a.AgencyCode, a => a.AgencyName);
        // Get actual results from CollectionReports for the fiscal year
        var actualCollectionsQuery = await _collectionReportRepo.GetCollectionReportsIQueriableAsync(
            new CollectionFilter
            {
                Year = fiscalYear,
                AgencyCodes = agencyCodes
            });

        // Get budget projections for the fiscal year
        var budgetQuery = await _revenueBudgetRepo.GetFiltrableAllQAsync(
            new MIS.Domain.Budgets.TaxOffice.DTO.BudgetFilter
            {
                FiscalYear = fiscalYear,
                AgencyCodes = agencyCodes
            });
        // The actual sums are used only to include agencies that have collections, not to fill in
        // any amount.
        var actualCollectionsGrouped = actualCollectionsQuery
.GroupBy(c => c.AgencyCode)
.Select(g => new
{
    AgencyCode = g.Key,
    ActualRevenue = g.Sum(c => c.Amount)
})
.ToList();

        var budgetProjectionsGrouped = budgetQuery
            .GroupBy(b => b.AgencyCode)
            .Select(g => new
            {
                AgencyCode = g.Key,
                FiscalYear = fiscalYear,
                ProjectedRevenue = g.Sum(b => b.ProjectedRevenue)
            })
            .ToList();

        // Convert to dictionaries for easier lookup
        var actualCollectionsDict = actualCollectionsGrouped.ToDictionary(c => c.AgencyCode);
        var budgetProjectionsDict = budgetProjectionsGrouped.ToDictionary(b => b.AgencyCode);

        // Merge results for all agencies found in either collection
        var results = new List<YearlyRevenue>();
        // Agencies from either source appear once each.
        var allAgencyCodes = actualCollectionsDict.Keys.Concat(budgetProjectionsDict.Keys).Distinct();

        foreach (var agencyCode in allAgencyCodes)
        {
            var actual = actualCollectionsDict.ContainsKey(agencyCode) ? actualCollectionsDict[agencyCode] : null;
            var budget = budgetProjectionsDict.ContainsKey(agencyCode) ? budgetProjectionsDict[agencyCode] : null;

            var yearlyRevenue = new YearlyRevenue
            {
                Year = Convert.ToInt32(fiscalYear),
                Revenue = budget?.ProjectedRevenue ?? 0,
                AgencyCode = agencyCode,
                AgencyName = agencyNameMap.ContainsKey(agencyCode) ? agencyNameMap[agencyCode] : "Unknown Agency"

            };

            results.Add(yearlyRevenue);
        }

        return results;
    }
}
