/*
 * Builds revenue report data for charts and tables from collection report queries, fiscal-year
 * budget allocations and budget repository results, with agency codes often resolved from a tax
 * office code first. Each method fetches from the repositories, groups collections in memory by
 * month, agency, year or revenue code, and merges the sums into a scaffold of months or revenues
 * so that missing entries show as zero. Several methods pre-fill twelve month buckets where index
 * Month - 1 holds that month, then add each grouped sum into its bucket. Month labels come either
 * from the current culture's abbreviated names or from the class's months lookup.
 */
using MIS.Domain.AppSettings.Agency.Repositories;
using MIS.Domain.Budgets.FyBudgetAllocation.Helpers;
using MIS.Domain.Budgets.FyBudgetAllocation.Repositories;
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
using MIS.Domain.Budgets.TaxOffice;
using MIS.Domain.Budgets.TaxOffice.DTOs;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.Collections.Collection.Repositories;
using MIS.Domain.Common.DTOs;
using System.Globalization;

namespace MIS.Infrastructure.Services;

public partial class RevenueBudgetService : IRevenueBudgetService
{
    /// <summary>
    /// Only dateFrom's calendar year selects the collections, and the result always has twelve
    /// entries, January to December, whatever range is given.
    /// </summary>
    public async Task<List<MonthlyRevenue>> ForMonthlyRevenueProjectionGraph(string agencyCode, DateTime dateFrom, DateTime dateTo)
    {
        var agencyCodes = await _revenueBudgetRepo.GetTaxOfficeAgencies(agencyCode);
        var collectionsQuery = await _collectionReportRepo.GetCollectionReportsIQueriableAsync(
            new CollectionFilter
            {
                AgencyCodes = agencyCodes?.ToArray(),
                Year = dateFrom.Year  // Match the year in the date range
            });

        // Months with no collections must still appear, so all twelve entries are created first at
        // zero; index i - 1 holds month i, labelled in the current culture (for example "Jan"
        // under en-US).
        var months = new List<MonthlyRevenue>();
        for (int i = 1; i <= 12; i++)
        {
            months.Add(new MonthlyRevenue
            {
                Month = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(i),
                Amount = 0
            });
        }

        // Group collections by Month
        var monthlySums = collectionsQuery
            .GroupBy(c => c.Month)
            .Select(g => new
            {
                Month = g.Key,
                TotalAmount = g.Sum(x => x.Amount)
            })
            .ToList();

        // Update the monthly revenue with actual amounts from collections
        foreach (var sum in monthlySums)
        {
            // A Month value outside 1 to 12 would index past the list, so those groups are dropped
            // instead of counted.
            if (sum.Month >= 1 && sum.Month <= 12)
            {
                // After grouping each month key occurs once, so the += simply replaces the zero
                // placeholder with that month's total.
                months[sum.Month - 1].Amount += sum.TotalAmount;
            }
        }

        return months;
    }
    /// <summary>
    /// Returns one row per agency for every month from dateFrom's month to dateTo's month
    /// inclusive, with zero where an agency has no collections in that month.
    /// </summary>
    public async Task<List<MonthlyAgencyRevenue>> ForMonthlyRevenueProjectionGraphPerAgency(string agencyCode, DateTime dateFrom, DateTime dateTo)
    {
        var agencyCodes = await _revenueBudgetRepo.GetTaxOfficeAgencies(agencyCode);

        // Collections are fetched for each calendar year the range touches.
        var agenciesQuery = (await _collectionReportRepo.GetCollectionReportsIQueriableAsync(new CollectionFilter
        {
            AgencyCodes = agencyCodes?.ToArray(),
            Year = dateFrom.Year
        })).AsEnumerable();
        // Whole calendar years are fetched and concatenated in memory; for Nov 2023 to Feb 2024
        // this queries 2023 and 2024, and months outside the range are ignored later because only
        // range months are looked up.
        for (var y = dateFrom.Year + 1; y <= dateTo.Year; y++)
        {
            agenciesQuery = agenciesQuery.Concat(await _collectionReportRepo.GetCollectionReportsIQueriableAsync(new CollectionFilter
            {
                AgencyCodes = agencyCodes?.ToArray(),
                Year = y
            }));
        }

        // Define all months for the given date range
        var months = Enumerable.Range(0, ((dateTo.Year - dateFrom.Year) * 12 + dateTo.Month - dateFrom.Month) + 1)
            .Select(i =>
            {
                // The offset from dateFrom's month wraps over December. With dateFrom in November
                // and i = 2: (11 + 2 - 1) % 12 + 1 = 1, and year = dateFrom.Year + 12 / 12, so
                // this is January of the next year. Nov 2023 to Feb 2024 gives (1 * 12 + 2 - 11) +
                // 1 = 4 months.
                var monthIndex = (dateFrom.Month + i - 1) % 12 + 1;
                var year = dateFrom.Year + (dateFrom.Month + i - 1) / 12;
                return new { Year = year, Month = monthIndex };
            })
            .ToList();

        // AgencyName is part of the key, so one agency code that appears under two names forms
        // separate groups and later separate agency entries.
        var groupedCollections = agenciesQuery
            .GroupBy(c => new
            {
                c.AgencyCode,
                c.AgencyName,
                c.Year,
                c.Month
            })
            .Select(g => new
            {
                AgencyCode = g.Key.AgencyCode,
                AgencyName = g.Key.AgencyName,
                Year = g.Key.Year,
                Month = g.Key.Month,
                TotalAmount = g.Sum(x => x.Amount)
            })
            .ToList();

        // Create a sample of all agencies to use for months with no data
        var uniqueAgencies = groupedCollections
            .Select(g => new { g.AgencyCode, g.AgencyName })
            .Distinct()
            .ToList();

        // Flatten to output model
        var result = new List<MonthlyAgencyRevenue>();

        // For each agency and month combination
        foreach (var agency in uniqueAgencies)
        {
            // Agencies come only from the grouped collections, so an agency with no collection in
            // any fetched year produces no rows at all. Each month is looked up by a linear scan
            // of groupedCollections.
            foreach (var month in months)
            {
                var group = groupedCollections
                    .FirstOrDefault(gc => gc.AgencyCode == agency.AgencyCode && gc.Month == month.Month && gc.Year == month.Year);

                // Month is labelled with its year, for example "Jan 2024", so the same month in
                // different years stays distinct.
                result.Add(new MonthlyAgencyRevenue
                {
                    AgencyCode = agency.AgencyCode,
                    AgencyName = agency.AgencyName,
                    Year = month.Year,
                    Amount = group?.TotalAmount ?? 0,
                    Month = $"{CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(month.Month)} {month.Year}"
                });
            }
        }

        return result;
    }

    /// <summary>
    /// Produces twelve rows, Jan to Dec, for one revenue code in one year: the actual collections
    /// of that month beside an equal twelfth of the fiscal-year allocation.
    /// </summary>
    public async Task<List<MonthlyRevenueBudgetByRevenueDto>> GetMonthlyRevenueBudgetsByRevenueCode(int year, string revenueCode, string agencyCode)
    {
        var agencyCodes = await _revenueBudgetRepo.GetTaxOfficeAgencies(agencyCode);
        var agenciesReq = new ApexLookupFilter();
        if (agencyCodes is not null || agencyCodes?.Count() != 0) agenciesReq.AgencyCodes = agencyCodes?.ToArray();

        var collectionsQuery = await _collectionReportRepo.GetActualCollectionQueriableAsync(new CollectionFilter
        {
            Year = year,
            AgencyCodes = agencyCodes?.ToArray(),
            RevenueCodes = [revenueCode],
        });

        // Define all months
        var months = new Dictionary<int, string>
    {
        { 1, "Jan" }, { 2, "Feb" }, { 3, "Mar" }, { 4, "Apr" },
        { 5, "May" }, { 6, "Jun" }, { 7, "Jul" }, { 8, "Aug" },
        { 9, "Sep" }, { 10, "Oct" }, { 11, "Nov" }, { 12, "Dec" }
    };

        // Group actual collections by Month
        var monthlySums = collectionsQuery
            .GroupBy(c => c.Month)
            .Select(g => new
            {
                Month = g.Key,
                RevenueCode = g.FirstOrDefault()?.RevenueCode,
                RevenueName = g.FirstOrDefault()?.RevenueName,
                TotalAmount = g.Sum(x => x.Amount)
            })
            .ToList();

        // Only the first allocation returned for the year, agency and revenue code is used; a null
        // or empty result leaves the projection at 0.
        var fyAllocations = (await _fyBudgetAllocationRepository.GetFyBudgetAllocationsAsync(year, agencyCode, revenueCode))?.FirstOrDefault();

        // Every month gets the same projected share, for example an AdjustedSum of 1200 gives 100
        // per month.
        var totalProjectedRevenue = fyAllocations?.AdjustedSum ?? 0;
        // Months with no collections fall back to the revenue name of the first grouped month, and
        // to "N/A" when there were no collections at all.
        var revenueName = monthlySums.FirstOrDefault()?.RevenueName;

        // Prepare final result array
        var monthlyRevenueData = months.Select(month => new MonthlyRevenueBudgetByRevenueDto
        {
            RevenueCode = monthlySums.FirstOrDefault(ms => ms.Month == month.Key)?.RevenueCode ?? revenueCode,
            RevenueName = monthlySums.FirstOrDefault(ms => ms.Month == month.Key)?.RevenueName
                                      ?? revenueName
                                      ?? "N/A",
            Month = month.Value,
            ProjectedRevenue = totalProjectedRevenue / 12,  // Divide projected revenue equally across months
            ActualRevenue = monthlySums.FirstOrDefault(ms => ms.Month == month.Key)?.TotalAmount ?? 0
        }).ToList();

        return monthlyRevenueData;
    }

    /// <summary>
    /// Returns one row per fiscal-year allocation with its collected total, followed by rows for
    /// revenue codes that were collected but have no allocation.
    /// </summary>
    public async Task<IEnumerable<RevenueBudgetsDto>> ForViewAsync(int fiscalYear, string agencyCode) // per revenue
    {
        // Get collection sums without date filtering
        var collectionsRequest = new MonthGroupCollection
        {
            Year = fiscalYear,
            AgencyCode = agencyCode,
        };
        // Collection totals per revenue code for the fiscal year and agency; the later matching
        // sums every entry with the same revenue code.
        var collectionResults = await _collectionReportRepo.GetCollectionSumsPerRevenue(collectionsRequest);

        var projectedRevenueRequest = new RevenueBudgetRequestIdentifier
        {
            AgencyCode = agencyCode,
            FiscalYear = fiscalYear,
            Time = "monthly"
        };

        var fyAllocations = (await _fyBudgetAllocationRepository.GetFyBudgetAllocationsAsync(fiscalYear, agencyCode)).ToList();
        // Each allocation becomes its own row, so two allocations sharing a revenue code each
        // carry the full collected total of that code.
        var projectedRevenues = fyAllocations.Select(x => new RevenueBudgetsDto
        {
            RevenueCode = x.RevenueCode,
            RevenueName = x.Father.Name,
            ProjectedRevenue = x.AdjustedSum
        }).ToList();

        // Map projections to per-revenue DTOs with their collected totals
        var result = projectedRevenues.Select(pr => new RevenueBudgetsDto
        {
            AgencyCode = pr.AgencyCode,
            RevenueCode = pr.RevenueCode,
            RevenueName = pr.RevenueName,
            ProjectedRevenue = pr.ProjectedRevenue,
            ActualRevenue = collectionResults.Where(cs => cs.RevenueCode == pr.RevenueCode).Sum(cs => cs.TotalAmount)
        }).ToList();

        // Add collections that have no projection
        result.AddRange(collectionResults.Where(cs => !projectedRevenues.Any(pr => pr.RevenueCode == cs.RevenueCode)).Select(cs => new RevenueBudgetsDto
        {
            AgencyCode = cs.AgencyCode,
            RevenueCode = cs.RevenueCode,
            RevenueName = cs.RevenueName,
            ProjectedRevenue = 0,
            ActualRevenue = cs.TotalAmount
        }));

        // Order is projected revenues first, in allocation order, then collection-only revenues
        // with ProjectedRevenue 0.
        return result;
    }

    /// <summary>
    /// Each row maps one budget result: ProjectedRevenue takes b.Amount and ActualRevenue the
    /// collections of its revenue code.
    /// </summary>
    public async Task<IEnumerable<RevenueBudgetsDto>> ViewAsync(int fiscalYear, string agencyCode) // per agency
    {
        // Budget rows and collection sums are both fetched before mapping; ActualRevenue is 0 for
        // a budget whose code has no collections.
        var budgetResults = await _revenueBudgetRepo.ViewAsync(agencyCode, fiscalYear);
        var collectionResults = await _collectionReportRepo.GetCollectionSumsPerRevenue(new MonthGroupCollection { Year = fiscalYear, AgencyCode = agencyCode });

        var revenueReport = budgetResults
            .Select(b => new RevenueBudgetsDto
            {
                AgencyCode = b.AgencyCode,
                RevenueCode = b.Id,  // Id is actually RevenueCode from Budget
                RevenueName = b.Name,
                ProjectedRevenue = b.Amount,
                ActualRevenue = collectionResults.Where(cs => cs.RevenueCode == b.Id).Sum(cs => cs.TotalAmount)
            });

        // The Select is deferred, so the collection sums are matched when the caller enumerates
        // the result, and again on each enumeration.
        return revenueReport;
    }

    public async Task<List<MonthlyAgencyRevenue>> GetMonthlyCollectionGroupedByAgenciesAsync(DateTime dateFrom, DateTime dateTo, string[] agencyCodes)
    {
        // Fetch all agencies that match the provided criteria
        var agenciesReq = new ApexLookupFilter();
        if (agencyCodes is not null || agencyCodes?.Count() != 0) agenciesReq.AgencyCodes = agencyCodes;

        // The agency lookup decides which rows exist; its codes become dictionary keys, so
        // duplicate codes in the lookup would make ToDictionary throw.
        var allAgencies = await _revenueBudgetRepo.ForAgencyDropDownAsync(agenciesReq);

        // Fetch collection data for the given agency codes and year
        var collectionRequest = new CollectionFilter
        {
            AgencyCodes = agencyCodes,
            Year = dateFrom.Year
        };

        var collectionsQuery = await _collectionReportRepo.GetCollectionReportsIQueriableAsync(collectionRequest);

        // Get budget data for the same criteria
        var budgetReq = new RevenueBudgetRequestIdentifier
        {
            AgencyCode = string.Join(",", agencyCodes ?? Array.Empty<string>()),
            FiscalYear = dateFrom.Year
        };

        // The budget filter receives the codes as one comma-joined string, for example ["A","B"]
        // becomes "A,B", and an empty string when agencyCodes is null.
        var budgetQuery = await _revenueBudgetRepo.GetRevenueBudgets(budgetReq);
        var allAgenciesDictionary = allAgencies?.ToDictionary(a => a.Code, a => a.Description) ?? [];

        // Group budget data by AgencyCode and Year to avoid repeated filtering
        var budgetsByAgencyAndYear = budgetQuery
            .GroupBy(b => new { b.AgencyCode, b.FiscalYear })
            .ToDictionary(g => g.Key, g => g.Sum(b => b.ProjectedAmount));

        var year = dateFrom.Year;
        var agenciesInYear = allAgenciesDictionary.Keys.ToList();

        // Collections were fetched for dateFrom's year only, so each agency has at most one group
        // here.
        var collectionResults = collectionsQuery
            .GroupBy(c => new { c.AgencyCode, c.Year })
            .Select(g => new
            {
                AgencyCode = g.Key.AgencyCode,
                Year = g.Key.Year,
                TotalAmount = g.Sum(x => x.Amount)
            })
            .ToList();

        var budgetResults = budgetsByAgencyAndYear
            .Select(kvp => new
            {
                AgencyCode = kvp.Key.AgencyCode,
                FiscalYear = kvp.Key.FiscalYear,
                BudgetedAmount = kvp.Value // This is already pre-summed from the grouping
            })
            .ToList();

        // One row is built per known agency, for dateFrom's year only. The budget and collection
        // matches are looked up, and the output Amount is the collected total.
        return agenciesInYear.Select(a => new { agencyCode = a, year })
            .Select(a => new
            {
                a,
                agencyName = allAgenciesDictionary.ContainsKey(a.agencyCode) ? allAgenciesDictionary[a.agencyCode] : "Unknown Agency"
            })
            .Select(a => new
            {
                a,
                budget = budgetResults.FirstOrDefault(b => b.AgencyCode == a.a.agencyCode && b.FiscalYear == a.a.year)
            })
            .Select(a => new
            {
                a,
                collection = collectionResults.FirstOrDefault(c => c.AgencyCode == a.a.a.agencyCode && c.Year == a.a.a.year)
            })
            .Select(data => new MonthlyAgencyRevenue
            {
                AgencyCode = data.a.a.a.agencyCode,
                AgencyName = data.a.agencyName,
                Year = data.a.a.a.year,
                Amount = data.collection?.TotalAmount ?? 0
            })
            .ToList();
    }

    /// <summary>
    /// Returns twelve entries for fiscal year collections of the given agencies, using the same
    /// bucket scheme as the single-year graph but labelled from the class's months lookup.
    /// </summary>
    public async Task<List<MonthlyRevenue>> GetMonthlyProjectedYearlyCollectionsAsync(string[] agencyCodes, int fiscalYear)
    {
        var collectionsQuery = await _collectionReportRepo.GetCollectionReportsIQueriableAsync(
            new CollectionFilter
            {
                AgencyCodes = agencyCodes,
                Year = fiscalYear
            });

        // this.months is indexed by month number 1 to 12, so entry i - 1 in the list carries the
        // label of month i.
        var months = new List<MonthlyRevenue>();
        for (int i = 1; i <= 12; i++)
        {
            months.Add(new MonthlyRevenue
            {
                Month = this.months[i],
                Amount = 0
            });
        }

        // Group collections by Month
        var monthlySums = collectionsQuery
            .GroupBy(c => c.Month)
            .Select(g => new
            {
                Month = g.Key,
                TotalAmount = g.Sum(x => x.Amount)
            })
            .ToList();

        // Update the monthly revenue with actual amounts from collections
        foreach (var sum in monthlySums)
        {
            // Month values outside 1 to 12 are skipped so the index Month - 1 stays within the
            // twelve entries.
            if (sum.Month >= 1 && sum.Month <= 12)
            {
                months[sum.Month - 1].Amount += sum.TotalAmount;
            }
        }

        // Months without collections stay at the zero they were created with.
        return months;
    }
}
