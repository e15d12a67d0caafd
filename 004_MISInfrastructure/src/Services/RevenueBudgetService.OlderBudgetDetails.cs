using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection.Metadata;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using MIS.Domain.Abstractions;
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
using MIS.Domain.Collections;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Infrastructure.Helpers;
using Newtonsoft.Json.Linq;

namespace MIS.Infrastructure.Services
{
    public partial class RevenueBudgetService : IRevenueBudgetService
    {
        /// <summary>
        /// Generates a revenue budget detail report based on projected revenue for a specific fiscal year
        /// and actual revenue for a specific calendar year.
        /// </summary>
        /// <param name="fiscalYear">The starting year of the fiscal period (e.g., 2023 for fiscal year 2023-2024)</param>
        /// <param name="agencyCodes">Array of agency codes to filter the results</param>
        /// <returns>IQueryable of RevenueBudgetDetailDto for the specified fiscal year</returns>
        public async Task<IQueryable<RevenueBudgetDetailDto>> GetRevenueBudgetDetailFiscalYearAsync(
             int fiscalYear, string[] agencyCodes)
        {
            // Define fiscal year periods (July 1 of fiscalYear to June 30 of fiscalYear+1)
            DateTime fyStartDate = new DateTime(fiscalYear, 7, 1); // July 1st of the fiscal year start
            // The period runs from July 1 of fiscalYear to June 30 of the following year. For
            // example, 2023 gives 2023-07-01 to 2024-06-30. Both dates have a midnight time part,
            // so whether collections later on June 30 fall inside depends on how the collection
            // filter compares dates.
            DateTime fyEndDate = new DateTime(fiscalYear + 1, 6, 30); // June 30th of the next year

            // Get actual revenue from collections (for the calendar year period that overlaps with the fiscal year)
            var collectionResults = await _collectionReportRepo.GetCollectionReportsIQueriableAsync(
              new CollectionFilter
              {
                  StartDate = fyStartDate, // July 1st of the fiscal year start
                  EndDate = fyEndDate,     // June 30th of the next year
                  AgencyCodes = agencyCodes,

              }).ConfigureAwait(false);

            // Get projected revenue budget from the fiscal year (July-June)
            // Filter to just the start year of the fiscal year
            var budgetResults = (await GetFiscalYearBudgetedRevenue(
                 fiscalYear,
                 fiscalYear,
                 agencyCodes).ConfigureAwait(continueOnCapturedContext: false)).ToList(); // Only use the starting year of the fiscal year

            // Get all available agencies for completeness
            var allAgencies = await _collectionAgencyRepository.GetAllAsync();
            // ToDictionary throws if two agencies share an AgencyCode or if a code is null. Codes
            // that appear in collections or budgets but not here fall back to showing the code as
            // the name further down.
            var allAgenciesDictionary = allAgencies.ToDictionary(
                k => k.AgencyCode,
                v => v.AgencyName
            );

            // Group collections by agency and fiscal year (July-June)
            var collectionsByFiscalYear = collectionResults
                .GroupBy(c => new { c.AgencyCode, Year = c.RemitDate.Month >= 7 ? c.RemitDate.Year : c.RemitDate.Year - 1 })
                .Select(g => new
                {
                    g.Key.AgencyCode,
                    Year = g.Key.Year,
                    ActualRevenue = g.Sum(c => c.Amount)
                })
                .ToList();

            // Prepare budget results ready for joining by summing duplicate agency/fiscal-year entries
            var budgetResultsList = budgetResults
                .GroupBy(b => new { b.AgencyCode, b.Year })
                .Select(g => new
                {
                    AgencyCode = g.Key.AgencyCode,
                    Year = g.Key.Year,
                    ProjectedRevenue = g.Sum(b => b.Amount)
                })
                .ToList();

            // Get all unique agency codes from both actual and projected revenue
            var allAgencyCodes = collectionsByFiscalYear.Select(c => c.AgencyCode)
                .Union(budgetResultsList.Select(b => b.AgencyCode))
                .Distinct()
                .ToList();

            // Create complete revenue comparison data with all units for the fiscal year
            var result = allAgencyCodes
                .SelectMany(a => new[] { fiscalYear }, (agencyCode, year) => new { agencyCode, year })
                .Select(a => new { a.agencyCode, a.year, agencyName = allAgenciesDictionary.TryGetValue(a.agencyCode, out var name) ? name : a.agencyCode })
                .GroupJoin(
                    collectionsByFiscalYear,
                    a => new { a.agencyCode, a.year },
                    c => new { c.AgencyCode, c.Year },
                    (a, collections) => new { a, collections }
                )
                .SelectMany(
                    a => a.collections.DefaultIfEmpty(),
                    (a, collection) => new { a, collection }
                )
                .GroupJoin(
                    budgetResultsList,
                    a => new { a.a.a.agencyCode, a.a.a.year },
                    b => new { b.AgencyCode, b.Year },
                    (a, budgets) => new { a, budgets }
                )
                .SelectMany(
                    a => a.budgets.DefaultIfEmpty(),
                    (a, budget) => new RevenueBudgetDetailDto
                    {
                        AgencyCode = a.a.a.a.agencyCode,
                        AgencyName = a.a.a.a.agencyName,
                        FiscalYear = $"{a.a.a.a.year}-{a.a.a.a.year + 1}",
                        ProjectedRevenue = budget?.ProjectedRevenue ?? 0,
                        ActualRevenue = a.a.collection?.ActualRevenue ?? 0,
                        Variance = (budget?.ProjectedRevenue ?? 0) - (a.a.collection?.ActualRevenue ?? 0)
                    }
                )
                .ToList();

            // The rows are already materialized, so AsQueryable wraps an in-memory list. Any
            // further filtering or paging by the caller runs in memory, not in the database. Each
            // agency gets at most one row because both sides were grouped to unique agency/year
            // keys before the left joins, so neither join can multiply rows. Missing sides become
            // 0. For example, projected 500 and no collections gives ActualRevenue 0 and Variance
            // 500.
            return result.AsQueryable();

        }
        /// <summary>
        /// Generates a revenue budget detail report that compares projected revenue budget 
        /// against actual revenue collections by year and agency.
        /// </summary>
        /// <param name="dateFrom">Start date for the analysis period (uses the year component)</param>
        /// <param name="dateTo">End date for the analysis period (uses the year component)</param>
        /// <param name="agencyCodes">Array of agency codes to filter the results</param>
        /// <returns>IQueryable of RevenueBudgetDetailDto for the specified date range</returns>
        public async Task<IQueryable<RevenueBudgetDetailDto>> GetRevenueBudgetDetailIQueriableAsync(DateTime dateFrom, DateTime dateTo, string[] agencyCodes)
        {
            // Get actual revenue from collections
            var collectionResults = await _collectionReportRepo.GetCollectionReportsIQueriableAsync(
                 new CollectionFilter
                 {
                     StartDate = dateFrom,
                     EndDate = dateTo,
                     AgencyCodes = agencyCodes

                 }).ConfigureAwait(false);

            // Get projected revenue budget
            var budgetResults = await GetAgencyBudgetedRevenue(
                dateFrom,
                dateTo,
                agencyCodes).ConfigureAwait(continueOnCapturedContext: false);

            // Get all available agencies for completeness
            var allAgencies = await _collectionAgencyRepository.GetAllAsync();
            // This has the same rule as the fiscal-year report: duplicate or null agency codes
            // make ToDictionary throw.
            var allAgenciesDictionary = allAgencies.ToDictionary(
                k => k.AgencyCode,
                v => v.AgencyName
            );

            // Get all years in the date range
            var allMonths = Enumerable.Range(dateFrom.Year, dateTo.Year - dateFrom.Year + 1).ToList();

            // Group collections by agency and year
            var collectionsByAgencyAndMonth = collectionResults
                .GroupBy(c => new { c.AgencyCode, c.Year })
                .Select(g => new
                {
                    g.Key.AgencyCode,
                    Year = g.Key.Year,
                    ActualRevenue = g.Sum(c => c.Amount)
                })
                .ToList();

            // Prepare budget results ready for joining by summing duplicate agency/year entries
            var budgetResultsList = budgetResults
                .GroupBy(b => new { b.AgencyCode, b.Year })
                .Select(g => new
                {
                    AgencyCode = g.Key.AgencyCode,
                    Year = g.Key.Year,
                    ProjectedRevenue = g.Sum(b => b.Amount)
                })
                .ToList();

            // Get all unique agency codes from both actual and projected revenue
            var allAgencyCodes = collectionsByAgencyAndMonth.Select(c => c.AgencyCode)
                .Union(budgetResultsList.Select(b => b.AgencyCode))
                .Distinct()
                .ToList();

            // Create complete revenue comparison data with all units for every year
            var result = (from year in allMonths
                          from agencyCode in allAgencyCodes
                          let agencyName = allAgenciesDictionary.TryGetValue(agencyCode, out var name) ? name : agencyCode
                          let budget = budgetResultsList.FirstOrDefault(b => b.AgencyCode == agencyCode && b.Year == year)
                          let collection = collectionsByAgencyAndMonth.FirstOrDefault(c => c.AgencyCode == agencyCode && c.Year == year)
                          select new RevenueBudgetDetailDto
                          {
                              // Every year in the range is crossed with every agency that has
                              // either collections or a budget in it. An agency therefore still
                              // gets a zero row for a year with no data on either side. Variance
                              // is projected minus actual, so a positive value means collections
                              // fell short. For example, projected 1,000 and actual 750 gives
                              // Variance 250, while actual 1,200 gives -200. Each lookup scans the
                              // grouped lists, so the cost grows with years times agencies times
                              // list length.
                              AgencyCode = agencyCode,
                              AgencyName = agencyName,
                              FiscalYear = year.ToString(),
                              ProjectedRevenue = budget?.ProjectedRevenue ?? 0,
                              ActualRevenue = collection?.ActualRevenue ?? 0,
                              Variance = (budget?.ProjectedRevenue ?? 0) - (collection?.ActualRevenue ?? 0)
                          })
                .ToList();

            // The list is wrapped as an in-memory queryable, so operators the caller adds are
            // evaluated in memory rather than translated to SQL.
            return result.AsQueryable();
        }
    }
}
