/*
 * Builds zero-filled revenue series for charts, so every period in the requested range appears
 * even when it has no collections. Both methods get a filtered queryable from the collection
 * report repository, group it by period and sum Amount. They then copy each group's total into a
 * pre-built list indexed by period. Monthly series cover dateFrom through dateTo, and yearly
 * series cover the fiscal year and the four years before it.
 */
using MIS.Domain.AuditLogs;
using MIS.Domain.Auth.ActiveSessions;
using MIS.Domain.Common.DTOs;
using MIS.Domain.Exceptions;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.Reconciliations.ReconciliationEntry;
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
using MIS.Domain.Fiscals.FiscalYears;
using MIS.Domain.Accounts.SubAccounts;
using MIS.Infrastructure.SEEDWORK;
using MIS.Models;
using Microsoft.EntityFrameworkCore;
using Quartz;
using System.Globalization;

namespace MIS.Infrastructure.Services;

public partial class RevenueBudgetService : IRevenueBudgetService
{
    public async Task<List<MonthlyRevenue>> GetCollectionsByMonth(
        DateTime dateFrom,
        DateTime dateTo,
        string[] agencyCodes
    )
    {

        var collectionReports = await _collectionReportRepo.GetCollectionReportsIQueriableAsync(new CollectionFilter
        {
            AgencyCodes= agencyCodes,
            StartDate= dateFrom,
            EndDate= dateTo,
        });

        // Counts months inclusively, so Nov 2023 to Feb 2024 gives 1*12 + 2 - 11 + 1 = 4. If
        // dateTo falls in an earlier month than dateFrom, the count is negative and
        // Enumerable.Range throws.
        var months = Enumerable.Range(0, (dateTo.Year - dateFrom.Year) * 12 + dateTo.Month - dateFrom.Month + 1)
                               .Select(offset => new { Year = dateFrom.AddMonths(offset).Year, Month = dateFrom.AddMonths(offset).Month })
                               .ToList();

        // Step 2: Initialize the result list with month names and zero amounts
        var result = months.Select(m => new MonthlyRevenue
        {
            Year = m.Year,
            Month = $"{DateTimeFormatInfo.CurrentInfo.GetAbbreviatedMonthName(m.Month)} {m.Year}",
            Amount = 0
        }).ToList();

        // Step 3: Group the transactions by year and month and sum the amounts
        var transactionsGrouped = collectionReports
            .GroupBy(c => new { c.PaymentDate.Month, c.PaymentDate.Year })
            .Select(g => new { g.Key.Month, g.Key.Year, TotalAmount = g.Sum(x => x.Amount) })
            .ToList();

        // Step 4: Map the grouped data to the result list
      
            foreach (var data in transactionsGrouped)
            {
                // Groups whose month lies outside the built range give index -1 and are skipped.
                // Matching groups add to a slot that starts at zero.
                var index = months.FindIndex(m => m.Year == data.Year && m.Month == data.Month);
                if (index >= 0)
                {
                    result[index].Amount += data.TotalAmount;
                }
            }
        

        return result;
    }


    public async Task<List<YearlyRevenue>> GetYearlyDifference(int fiscalYear, string[] agencyCodes)
    {
        var currentYear = fiscalYear;
        // The window is five years ending at fiscalYear, so 2024 gives 2020 through 2024.
        var startYear = currentYear - 4;

        var collectionReports = await _collectionReportRepo.GetCollectionReportsIQueriableAsync(new CollectionFilter
        {
            FromYear = startYear,
            ToYear = currentYear,
            AgencyCodes = agencyCodes
        });

        var transactionsGrouped = await collectionReports
            .OrderBy(rb => rb.Year)
            .GroupBy(x => x.Year).Select(x => new YearlyRevenue
            {
                Amount= x.Sum(x=> x.Amount),
                Year=x.Key.ToString()
            }).ToListAsync();


        var results = new List<YearlyRevenue>();

        for(int i = startYear; i <=currentYear; i++)
        {
            results.Add(new YearlyRevenue
            {
                Year=i.ToString(),
                Amount=0
            });
        }
        
        foreach (var t in transactionsGrouped)
        {
            // Turns the year string back into an offset, so 2022 with startYear 2020 fills index
            // 2. Grouping gives one entry per year, so plain assignment is enough.
            results[(int.Parse(t.Year) -startYear)].Amount = t.Amount;
        }

        return results;

    }
}
