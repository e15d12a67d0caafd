/*
 * Builds the other-agencies analytics tab from collection rows and budget figures. Collections for
 * the requested agencies, dates and locations are fetched once, with the configured BIR code as an
 * excluded agency. The rows are then summed three ways: by agency name, by month across all years,
 * and by year. A separate budget call turns projected and actual revenue into a performance
 * percentage per agency.
 */
using MIS.Application.Dashboard;
using MIS.Application.Dashboard.DTOs;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MIS.Application.Collections.ReceiptArchive;
using MIS.Domain.Collections.ReceiptArchive;
using MIS.Domain.Collections.PaymentReceiptReports.DTOs;
using MIS.Application.Collections;
using MIS.Domain.Accounts.GLAccounts.DTOs;
using MIS.Domain.Budgets.HistoricalBudget.DTOs;
using MIS.Domain.Budgets.HistoricalBudget;

// Other MDAs Analytics Tab
//   The following KPIs/Metrics will be used in this tab:
//   - MDAs Revenue Generated (Bar Chart)
//   - Revenue Trend (Line Chart)
//   - Revenue By Year (Line Chart: Current and Last 4 years)
//   - Revenue vs Budget Agencies (Column Chart: Budget, Performance, Projected, Actual Revenue)
namespace MIS.Infrastructure.Services
{
    public partial class MetricService : IMetricService
    {
        // Other MDAs Analytics
        public async Task<OtherMDAsAnalyticsTabDto> GetOtherAgenciesAnalyticsTabAsync(string[] agencyCodes, DateTime startDate, DateTime endDate, string[] agencyLocations)
        {
            // This code becomes the only entry of NotAgencyCodes; the budget call further down
            // receives no such exclusion.
            string bdaBirCode = _appSettings.Value.BIRCode;

            CollectionFilter collectionFilter = new CollectionFilter
            {
                AgencyCodes = agencyCodes,
                StartDate = startDate,
                EndDate = endDate,
                NotAgencyCodes = new[] { bdaBirCode } 
            };
            var userRegFilter = new TaxPayerArchiveFilter
            {
                AgencyLocations = agencyLocations
            };

            // Every grouping below reads Year, Month, AgencyName and Amount from these rows.
            var raw = await Task.Run(() => GenerateRevenueBaseByAgencyAsync(collectionFilter, userRegFilter));

            var monthNames = new Dictionary<int, string>
            {
                {1,"Jan"}, {2,"Feb"}, {3,"Mar"}, {4,"Apr"}, {5,"May"}, {6,"Jun"},
                {7,"Jul"}, {8,"Aug"}, {9,"Sep"}, {10,"Oct"}, {11,"Nov"}, {12,"Dec"}
            };

            var allMonths = Enumerable.Range(1, 12).ToList();
            // Years come from the data in ascending order. With no rows, the list falls back to
            // the current year Y and the four before it, Y-4 through Y, and each of those years
            // then reports 0.
            var years = raw.Select(x => x.Year).Distinct().OrderBy(y => y).ToList();
            if (!years.Any()) {
                years = Enumerable.Range(DateTime.Now.Year - 4, 5).ToList();
            }

            // A null agency name forms its own group, labeled Unknown.
            var mdaRevenueGenerated = raw.GroupBy(x => x.AgencyName)
                                         .Select(g => new MdaRevenueGeneratedDto
                                         {
                                             MDA = g.Key ?? "Unknown",
                                             Revenue = g.Sum(x => x.Amount)
                                         })
                                         .ToList();

            // Months are summed across all years, so a range covering two Januaries merges both
            // into one Jan point.
            var revenueTrendRaw = raw.GroupBy(x => x.Month)
                                     .ToDictionary(g => g.Key, g => g.Sum(x => x.Amount));

            // All twelve months appear in calendar order, and a month with no rows gets 0; with
            // data only in March, eleven points are 0.
            var revenueTrend = allMonths.Select(m => new RevenueTrendDto
            {
                Month = monthNames[m],
                Revenue = revenueTrendRaw.TryGetValue(m, out var rev) ? rev : 0
            }).ToList();

            var revenueByYearRaw = raw.GroupBy(x => x.Year)
                                      .ToDictionary(g => g.Key, g => g.Sum(x => x.Amount));

            var revenueByYear = years.Select(y => new RevenueByYearDto
            {
                Year = y,
                Revenue = revenueByYearRaw.TryGetValue(y, out var rev) ? rev : 0
            }).ToList();

            // Only the dates and agencyCodes apply here, not locations, so these agencies can
            // differ from those in the charts above.
            var revenueVsBudgetDetails = await _revenueBudgetService.GetBudgetDetailsByAgencyAsync(startDate, endDate, agencyCodes);

            var revenueVsBudgetAgencies = revenueVsBudgetDetails.Select(x => new RevenueVsBudgetAgenciesDto
            {
                Agency = x.AgencyName,
                Revenue = x.ActualRevenue,
                Budget = x.ProjectedRevenue,
                Performance = Math.Round(x.ProjectedRevenue != 0
                                    ? (x.ActualRevenue / x.ProjectedRevenue) * 100
                                    : 0, 2)
            }).ToList();

            // The lists are copied into fresh DTOs with only the fields set above; the other tab
            // sections keep their defaults.
            return new OtherMDAsAnalyticsTabDto
            {
                MdaRevenueGenerated = mdaRevenueGenerated.Select(x => new MdaRevenueGeneratedDto
                {
                    MDA = x.MDA,
                    Revenue = x.Revenue
                }).ToList(),
                RevenueTrend = revenueTrend.Select(x => new RevenueTrendDto
                {
                    Month = x.Month,
                    Revenue = x.Revenue
                }).ToList(),
                RevenueByYear = revenueByYear.Select(x => new RevenueByYearDto
                {
                    Year = x.Year,
                    Revenue = x.Revenue
                }).ToList(),
                RevenueVsBudgetAgencies = revenueVsBudgetAgencies
            };
        }
    }
}
