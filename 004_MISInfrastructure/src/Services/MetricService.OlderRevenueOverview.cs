/*
 * Builds revenue dashboard data by pulling collection rows filtered by agency, date range and
 * agency location, then totalling them per revenue code and per agency. Each total carries a
 * growth figure comparing the two most recent payment years found in those rows, so the comparison
 * years follow the data, not the requested range.
 */
using MIS.Application.Collections;
using MIS.Application.Dashboard;
using MIS.Application.Organization;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.Organization.Agency.DTOs;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using Microsoft.EntityFrameworkCore;
using System.Data;
using System.Linq.Expressions;
using System.Text.Json;
using MIS.Application.Budgeting;
using MIS.Domain.Budgets.RevenueBudget.DTOs;

namespace MIS.Infrastructure.Services;

public partial class MetricService : IMetricService
{
    /// <summary>
    /// fromDate and toDate must be supplied: their .Value is read below, which throws
    /// InvalidOperationException when either is null.
    /// </summary>
    public async Task<RevenueOverviewDashV2Dto> RevenueOverviewDashV2(DateTime? fromDate, DateTime? toDate, List<string>? agencyCodes, List<string>? locationCodes)
    {
        await _revenueBudgetService.GetBudgetSummary(fromDate!.Value, toDate!.Value, agencyCodes!);

        var collectionFilter = new CollectionFilter
        {
            AgencyCodes = agencyCodes,
            StartDate = fromDate,
            EndDate = toDate
        };

        // Location codes are applied through the taxpayer archive filter, while agency and dates
        // go on the collection filter.
        var taxPayerFilter = new TaxPayerArchiveFilter
        {
            AgencyLocations = locationCodes
        };

        // The projection keeps only the six fields the grouping and growth steps below read.
        var collectionReports = _collectionService.CollectionReportsLocal(collectionFilter, taxPayerFilter, e => new
        {
            AgencyName = e.AgencyName,
            AgencyCode = e.AgencyCode,
            RevenueName = e.RevenueName,
            Amount = e.Amount,
            PaymentDate = e.PaymentDate,
            RevenueCode = e.RevenueCode
        });

        // Years sorted newest first, e.g. rows from 2022, 2024 and 2023 give [2024, 2023, 2022].
        var years = collectionReports.Select(r => r.PaymentDate.Year).Distinct().OrderByDescending(y => y).ToList();
        // FirstOrDefault on an empty int list yields 0, and with only one distinct year
        // previousYear becomes 0, so its previous-year sums match no rows and come out as 0.
        int? currentYear = years.FirstOrDefault();
        int? previousYear = years.Skip(1).FirstOrDefault();

        // The growth compares this code's previous-year total with the group's current-year total,
        // rounded to two decimals. The display name comes from the group's
        // first row, so rows sharing a code are taken to share a name.
        var revenueByType = collectionReports
            .GroupBy(r => r.RevenueCode)
            .Select(g => new RevenueByTypeDashV2Dto
            {
                Type = g.FirstOrDefault().RevenueName,
                Amount = g.Sum(r => r.Amount),
                PercentageGrowth = Math.Round(CalculateGrowth(
                    previousYear.HasValue ? collectionReports.Where(r => r.RevenueCode == g.Key && r.PaymentDate.Year == previousYear.Value).Sum(r => r.Amount) : 0,
                    currentYear.HasValue ? g.Where(r => r.PaymentDate.Year == currentYear.Value).Sum(r => r.Amount) : 0), 2)
            })
            .ToList();

        // Agency totals follow the same pattern as revenue types, keyed by agency code with the
        // name taken from each group's first row.
        var revenueAgency = collectionReports
            .GroupBy(r => r.AgencyCode)
            .Select(g => new RevenueAgencyDashV2Dto
            {
                Agency = g.FirstOrDefault().AgencyName,
                Amount = g.Sum(r => r.Amount),
                PercentageGrowth = Math.Round(CalculateGrowth(
                    previousYear.HasValue ? collectionReports.Where(r => r.AgencyCode == g.Key && r.PaymentDate.Year == previousYear.Value).Sum(r => r.Amount) : 0,
                    currentYear.HasValue ? g.Where(r => r.PaymentDate.Year == currentYear.Value).Sum(r => r.Amount) : 0), 2)
            })
            .ToList();

        return new RevenueOverviewDashV2Dto
        {
            RevenueByType = revenueByType,
            RevenueAgency = revenueAgency
        };
    }
}
