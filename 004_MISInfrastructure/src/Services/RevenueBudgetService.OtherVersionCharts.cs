/*
 * Supplies revenue chart and grid data from revenue budget queries, and for the grid also
 * collection report queries. One method sums projected revenue per fiscal year over a five-year
 * window. One spreads each year's total evenly across the months of a date range. One pairs each
 * budget account of an agency and year with its collected total. All three read budgets through
 * the same filtrable repository query, shaping the results in the database or in memory.
 */
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
using MIS.Domain.Budgets.TaxOffice.DTO;
using MIS.Domain.Collections.Collection.DTOs;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIS.Infrastructure.Services;

public partial class RevenueBudgetService : IRevenueBudgetService
{
    public async Task<List<YearlyRevenue>> GetAggregatedRevenueForChartAsync(int fiscalYear, string[]? agencyCodes)
    {
        // The window always spans five years ending at fiscalYear, so the chart has five points
        // even when some years have no budget rows.
        int minYear = fiscalYear - 4;
        int maxYear = fiscalYear;

        var query = (await _revenueBudgetRepo.GetFiltrableAllQAsync(new BudgetFilter
        {
            FromYear = minYear,
            ToYear = maxYear,
            AgencyCodes = agencyCodes
        }))
        .OrderBy(rb => rb.FiscalYear)
        .GroupBy(x => x.FiscalYear);

        var data = await query
            .Select(x => new YearlyRevenue
            {
                Amount = x.Sum(y => y.ProjectedRevenue),
                Year = x.Key.ToString()
            })
            .ToListAsync();

        // Initialize a list with zero revenue for all 5 years.
        var chartData = new List<YearlyRevenue>();
        // Prefilling zeros keeps years without rows in the output instead of letting them drop out
        // of the grouped query.
        for (int year = minYear; year <= maxYear; year++)
        {
            chartData.Add(new YearlyRevenue { Year = year.ToString(), Amount = 0 });
        }

        // Populate the list with the YearlyRevenue from the DB.
        foreach (var result in data)
        {
            // The offset maps a year to its slot. For fiscalYear Y the window starts at Y-4, so a
            // row for Y-1 lands at index 3.
            var index = int.Parse(result.Year) - minYear;
            chartData[index].Amount = result.Amount;
        }

        return chartData;
    }

    public async Task<List<MonthlyRevenue>> GetRevenueProjectionsByMonthAsync(DateBasedBudgetFilter dateBasedBudgetFilter)
    {

        var dateFrom = dateBasedBudgetFilter.DateFrom;
        var dateTo = dateBasedBudgetFilter.DateTo;
        var fromYear = dateFrom.Year;
        var toYear = dateTo.Year;
        // Budget rows are chosen by the nested BudgetFilter, or by an empty filter when none is
        // given. The date range only decides which months are emitted.
        var query = await _revenueBudgetRepo
            .GetFiltrableAllQAsync(dateBasedBudgetFilter.BudgetFilter
            ?? new BudgetFilter());

        var revenues = query.ToList();
        // Step 2: Group by FiscalYear and sum ProjectedRevenue
        var groupedRevenues = query
            .GroupBy(x => x.FiscalYear)
            .Select(g => new
            {
                Year = g.Key,
                Sum = g.Sum(b => b.ProjectedRevenue)
            })
            .ToListAsync();

        var result = await groupedRevenues;
        // Step 1: Build the month range
        var months = Enumerable.Range(0, (toYear - fromYear) * 12 + (dateTo.Month - dateFrom.Month) + 1)
        .Select(i => new
        {
            Year = dateFrom.AddMonths(i).Year,
            Month = dateFrom.AddMonths(i).Month
        })
        .ToList();
        // Step 3: For each month, use the matching year's sum, divided by 12
        var projections = result
           .SelectMany(r =>
               months.Where(m => m.Year == r.Year).Select(m => new MonthlyRevenue
               {
                   Year = r.Year,
                   Month = m.Month,
                   Amount = r.Sum / 12
               })
           )
           .ToList();

        return projections;
    }

    public async Task<IQueryable<RevenueBudgetsDto>> GetRevenueBudgetsServerSideData(string agencyCode, int fiscalYear)
    {
        var revenueBudget = await _revenueBudgetRepo.GetFiltrableAllQAsync(new BudgetFilter
        {
            AgencyCodes = new[] { agencyCode },
            FromYear = fiscalYear,
            ToYear = fiscalYear
        });

        // Collections are filtered by the same agency and fiscal year as the budget rows.
        var collections = await _collectionReportRepo.GetFiltrableAllQAsync(
            new GetAllCollectionReportsDto
            {
                AgencyCode = agencyCode,
                FiscalYear = fiscalYear
            });

        // Get all unique AccountCodes from the budget
        var budgetItems = revenueBudget
            .Select(rb => new { rb.AccountCode, rb.AccountName })
            .AsEnumerable();

        // Deduplicate all possible items
        var allItems = budgetItems
            .Distinct()
            .ToList();

        // Build a lookup: AccountCode -> first found collection
        var collectionLookup = collections
            .GroupBy(c => Convert.ToInt32(c.SAcctCode))
            .ToDictionary(g => g.Key, g => g.First());

        var result = allItems.Select(item =>
        {
            var collection = collectionLookup.GetValueOrDefault(Convert.ToInt32(item.AccountCode));
            // The three zero arguments are fixed. Projected revenue comes from the first budget
            // row with the same account code, and a missing collection yields 0.
            return new RevenueBudgetsDto(
                item.AccountCode,
                item.AccountName,
                0,
                0,
                0,
                revenueBudget
                    .Where(rb => rb.AccountCode == item.AccountCode)
                    .Select(rb => rb.ProjectedRevenue)
                    .FirstOrDefault(),
                collection?.TotalReceived ?? 0m
            );
        }).AsQueryable();

        return await Task.FromResult(result);
    }

}
