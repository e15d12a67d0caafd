/*
 * Builds a zero-filled monthly revenue grid for each agency. It loads revenue budget rows for the
 * given agencies across the year span and groups them by fiscal year and agency. It then pairs
 * each group with every month between the two dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
using MIS.Domain.Budgets.TaxOffice.DTO;
using Microsoft.EntityFrameworkCore;

namespace MIS.Infrastructure.Services;

public partial class RevenueBudgetService : IRevenueBudgetService
{
    private async Task<List<MonthlyAgencyRevenue>> BuildMonthlyAgencyRevenueAsync(DateTime dateFrom,
    DateTime dateTo,
    string[] agencyCodes)
{
    // Only the years of the two dates reach the filter, so rows from any month of those years are
    // loaded.
    var filter = new BudgetFilter
    {
        AgencyCodes = agencyCodes,
        FromYear = dateFrom.Year,
        ToYear = dateTo.Year
    };

    var queryable = await _revenueBudgetRepo.GetFiltrableAllQAsync(filter);

    queryable.ToList();

    // TỔNG DỰ TOÁN T1–T12 – nhóm theo Year + AgencyCode, RevenueName lấy từ bản ghi đầu tiên
    var totalsByYearAgency = await queryable
        .GroupBy(x => new { x.FiscalYear, x.AgencyCode })
        .Select(g => new
        {
            AgencyName = g.FirstOrDefault()!.RevenueName,
            AgencyCode = g.Key.AgencyCode,
            Year = g.Key.FiscalYear,
            Sum = g.Sum(b => b.ProjectedRevenue)
        })
        .ToListAsync();

    // Dải tháng cần báo cáo (ví dụ 8/2025 → 2/2026)
    var months = Enumerable.Range(
            0,
            (dateTo.Year - dateFrom.Year) * 12 + (dateTo.Month - dateFrom.Month) + 1)
        .Select(offset =>
        {
            // The month count is the year gap times twelve plus the month gap plus one, so 8/2025
            // to 2/2026 gives 12 − 6 + 1 = 7; a dateTo in an earlier month than dateFrom makes the
            // count negative, and Enumerable.Range throws.
            var dt = new DateTime(dateFrom.Year, dateFrom.Month, 1).AddMonths(offset);
            return new { year = dt.Year, month = dt.Month };
        })
        .ToList();

    // Each row takes its Year from the month, not from the group's fiscal year, so an agency with
    // two fiscal-year groups gets every month twice, with Collected set to 0.
    var monthlyCollected = totalsByYearAgency
        .Select(r =>
            months.Select(m => new MonthlyAgencyRevenue
            {
                AgencyName = r.AgencyName,
                AgencyCode = r.AgencyCode,
                Year = m.year,
                Month = m.month,
                Collected = 0m
            }).ToList())
        .ToList()
        .SelectMany(r => r)
        .ToList();

    return monthlyCollected;
}
}
