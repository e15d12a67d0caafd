/*
 * Builds two collection summaries from one filtered payment source: CollectionReportsLocal applies
 * the date range, agency codes and agency locations, and each method projects only the fields it
 * needs. Trends are totalled per year and month, then padded to a full twelve-month calendar for
 * each year. The agency summary totals and counts payments per agency code.
 */
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.Collections.CollectionsReportArchive;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace MIS.Infrastructure.Repositories;

internal partial class CollectionReportRepository : Repository<CollectionsReportArchive, PaymentId>, ICollectionReportRepository
{
    public async Task<IQueryable<CollectionTrendsDto>> GetCollectionTrends(DateTime startDate, DateTime endDate, string[]? agencyCodes, string[]? agencyLocations)
    {
        var payments = CollectionReportsLocal(
            new CollectionFilter() { StartDate = startDate, EndDate = endDate, AgencyCodes = agencyCodes },
            new TaxPayerArchiveFilter() { AgencyLocations = agencyLocations },
            x => new { x.Year, x.Month, x.Amount });

        // Template of month numbers used to pad each year to twelve entries.
        var allMonths = Enumerable.Range(1, 12).ToList();

        var payT = payments
            .ToList()
            .GroupBy(cr => new { cr.Year, cr.Month })
            .Select(g => new CollectionTrendsDto()
            {
                Year = g.Key.Year.ToString(),
                Month = new DateTime(g.Key.Year, g.Key.Month, 1).ToString("MMM"),
                NumericMonth = g.Key.Month,
                CollectionAmount = g.Sum(x => x.Amount)
            })
            .ToList()
            .GroupBy(t => t.Year)
            .SelectMany(yearGroup => allMonths.Select(month =>
            {
                // A year appears only if it had at least one payment. Months with no payments in
                // that year get amount zero, e.g. March payments of 500 and 200 give March 700 and
                // the other eleven months 0.
                var existing = yearGroup.FirstOrDefault(t => t.NumericMonth == month);
                return new CollectionTrendsDto()
                {
                    Year = yearGroup.Key.ToString(),
                    Month = new DateTime(Convert.ToInt32(yearGroup.Key), month, 1).ToString("MMM"),
                    NumericMonth = month,
                    CollectionAmount = existing?.CollectionAmount ?? 0.00M,
                };
            }))
            .OrderBy(t => t.Year)
            .ThenBy(t => t.NumericMonth)
            .AsQueryable();
        return payT;
    }

    public async Task<IQueryable<CollectionAgencyDto>> GetCollectionByAgency(DateTime startDate, DateTime endDate, string[]? agencyCodes, string[]? agencyLocations)
    {
        var summaryByAgency = CollectionReportsLocal(
            new CollectionFilter() { StartDate = startDate, EndDate = endDate, AgencyCodes = agencyCodes },
            new TaxPayerArchiveFilter() { AgencyLocations = agencyLocations },
            x => new { x.AgencyCode, x.AgencyName, x.Amount })
            .GroupBy(cr => new { cr.AgencyCode })
            .Select(g => new CollectionAgencyDto()
            {
                AgencyCode = g.Key.AgencyCode,
                AgencyName = g.FirstOrDefault().AgencyName,
                TotalCollection = g.Sum(x => x.Amount),
                CollectionCount = g.Count()
            }).AsQueryable();

        return summaryByAgency;
    }
}
