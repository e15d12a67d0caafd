/*
 * Builds revenue reports from budget and collection queries. One method gives a per-month view of
 * a single revenue code for a fiscal year. The other totals collections per revenue and agency
 * over a filtered period. Each runs aggregate queries through the budget and collection
 * repositories, loads the small grouped results into memory and joins them there by key. Names and
 * projected totals come from budget rows, and amounts come from collection rows.
 */
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
using MIS.Domain.Budgets.TaxOffice.DTO;
using MIS.Domain.Budgets.TaxOffice;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.Collection.DTOs;
using Microsoft.EntityFrameworkCore;

namespace MIS.Infrastructure.Services
{
    public partial class RevenueBudgetService : IRevenueBudgetService
    {
        public async Task<IQueryable<MonthlyRevenueBudgetByRevenueDto>> GetMonthlyRevenueBudgetByRevenueAsync(
            string revenueCode, int fiscalYear)
        {
            var projectedRevenues = await _revenueBudgetRepo.GetFiltrableAllQAsync(
                new BudgetFilter { RevenueCode = revenueCode, FiscalYear = fiscalYear });

            var baseCollections = await _collectionReportRepo.GetCollectionReportsIQueriableAsync(
                new CollectionFilter { RevenueCode = revenueCode, Year = fiscalYear });

            // Null when no budget row matches, and then every returned row carries a null name.
            var revenueName = await projectedRevenues.Where(x => x.RevenueCode == revenueCode)
                .Select(x => x.RevenueName)
                .FirstOrDefaultAsync();

            // Sums ProjectedRevenue over every budget row that passed the filter, giving one
            // yearly figure that is repeated on each monthly row.
            var totalProjectedRevenue = await projectedRevenues.SumAsync(b => b.ProjectedRevenue);

            // Grouping runs in the query and is loaded here, so the month loop below scans a small
            // in-memory list instead of querying once per month.
            var monthlySums = await baseCollections
                .GroupBy(c => new { c.Month, c.RevenueCode })
                .Select(g => new
                {
                    RevenueCode = g.Key.RevenueCode,
                    RevenueName = g.FirstOrDefault().RevenueName,
                    Month = g.Key.Month,
                    TotalAmount = g.Sum(c => c.Amount)
                }).ToListAsync();

            // Builds one DTO per entry in months, matching the entry's key against the collection
            // month. A month with no collections gets a null MonthDetail, not a zero amount. The
            // list is built first, so the returned IQueryable works in memory.
            return months.Select(monthPair => new MonthlyRevenueBudgetByRevenueDto
            {
                RevenueCode = revenueCode,
                RevenueName = revenueName,
                TotalProjectedRevenue = totalProjectedRevenue,
                Month = monthPair.Value,
                MonthDetail = monthlySums
                    .Where(bc => bc.Month == monthPair.Key)
                    .Select(monthlyBaseCollection => new MonthlyRevenueBudgetByRevenueDetail
                    {
                        TotalAmount = monthlyBaseCollection.TotalAmount,
                        Month = monthlyBaseCollection.Month
                    }).FirstOrDefault()
            }).ToList().AsQueryable();
        }
        public async Task<List<RevenueDetailByRevenue>> GetRevenueDetailByRevenueAsync(
            string[] agencyCodes,
            DateTime? startDate,
            DateTime? endDate,
            string[] agencyLocations)
        {
            var collectionsQuery = await _collectionReportRepo.GetCollectionReportsIQueriableAsync(
                new CollectionFilter
                {
                    AgencyCodes = agencyCodes,
                    StartDate = startDate,
                    EndDate = endDate,
                    AgencyLocations = agencyLocations
                });

            // Amounts are summed per revenue code and agency pair, so an agency with two revenue
            // codes gives two rows.
            var groupedData = await collectionsQuery
                .GroupBy(c => new { c.RevenueCode, c.AgencyCode })
                .Select(g => new
                {
                    g.Key.RevenueCode,
                    g.Key.AgencyCode,
                    TotalAmount = g.Sum(c => c.Amount)
                })
                .ToListAsync();

            var revenues = await _revenueBudgetRepo.GetFiltrableAllQAsync(
                new BudgetFilter
                {
                    AgencyCodes = agencyCodes,
                    StartDate = startDate,
                    EndDate = endDate,
                    AgencyLocations = agencyLocations
                });

            // Keeps one name per code, so the lookup below finds at most one entry for each
            // revenue code.
            var revenueNames = await revenues
                .GroupBy(r => r.RevenueCode)
                .Select(g => new
                {
                    RevenueCode = g.Key,
                    RevenueName = g.FirstOrDefault().RevenueName
                })
                .ToListAsync();

            var results = groupedData
                .Select(g =>
                {
                    // A revenue code with no budget row under the same filters gets a null name
                    // but keeps its amount.
                    var revenueName = revenueNames
                        .FirstOrDefault(rn => rn.RevenueCode == g.RevenueCode)?.RevenueName;

                    // Only AgencyCode is set on Agency. Sorting is by revenue code alone, so rows
                    // with the same code keep the order of the grouped list.
                    return new RevenueDetailByRevenue
                    {
                        Revenue = new Revenue
                        {
                            RevenueCode = g.RevenueCode,
                            RevenueName = revenueName
                        },
                        Agency = new Agency { AgencyCode = g.AgencyCode },
                        Amount = g.TotalAmount
                    };
                })
                .OrderBy(r => r.Revenue.RevenueCode)
                .ToList();

            return results;
        }
    }
}
