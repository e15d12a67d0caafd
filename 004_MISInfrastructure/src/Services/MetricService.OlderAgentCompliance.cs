/*
 * Builds dashboard revenue figures from collection rows returned by
 * _collectionService.CollectionReportsLocal, filtered by agency codes, a date window and agency
 * locations. GetRevenueSummary loads one calendar year of amounts and payment dates and sums them
 * for the year, month and day of the given date. GetTaxAgentCompliance loads rows with payer, LGA
 * and revenue office fields for a date range and totals them per payer, LGA and office. Each share
 * is computed by CalculatePercentage against the total of all loaded rows, including rows later
 * skipped for missing keys, so the shares within one list need not add up to 100.
 */
using MIS.Application.Common.Models;
using MIS.Application.Constants;
using MIS.Application.Collections;
using MIS.Application.Common.Interfaces.IServices;
using MIS.Application.Dashboard;
using MIS.Application.Dashboard.DTOs;
using MIS.Application.PayerRegistration;
using MIS.Application.PayerSearch.DTO;
using MIS.Application.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.Collections.Collection.DTOs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;

namespace MIS.Infrastructure.Services
{
    public partial class MetricService : IMetricService
    {
        /// <summary>
        /// Takes all three sums from one query result; only the Year, Month and Date parts of
        /// startDate are used.
        /// </summary>
        public async Task<RevenueSummaryDTO> GetRevenueSummary(DateTime startDate, string[] agencyCodes, string[] agencyLocations)
        {
            // The window spans the whole calendar year so the year total is not cut at startDate;
            // for example, 2024-03-15 gives 2024-01-01 to 2024-12-31, and the month and day sums
            // are taken from the same rows.
            var YearStart = new DateTime(startDate.Year, 1, 1);
            var YearEnd = new DateTime(startDate.Year, 12, 31);

            CollectionFilter collectionFilter = new()
            {
                AgencyCodes = agencyCodes,
                StartDate = YearStart,
                EndDate = YearEnd,
            };

            // Agency locations go in this separate archive filter, passed alongside the collection
            // filter that holds the agency codes.
            TaxPayerArchiveFilter taxpayerArchiveFilter = new()
            {
                AgencyLocations = agencyLocations,
            };
            // Only Amount and PaymentDate are projected, since the three sums below need nothing
            // else.
            var mine = _collectionService.CollectionReportsLocal(collectionFilter, taxpayerArchiveFilter, e => new { e.Amount, e.PaymentDate });
            // The year test repeats the window, so any returned row dated outside startDate's year
            // is left out of the total.
            decimal yearRevenue = mine.Where(r => r.PaymentDate.Year == startDate.Year).Sum(r => r.Amount);
            // For 2024-03-15, this keeps only payments dated in March 2024.
            decimal monthRevenue = mine.Where(r => (r.PaymentDate.Year == startDate.Year) && (r.PaymentDate.Month == startDate.Month)).Sum(r => r.Amount);
            // Compares dates without their time, so a payment at 16:30 on 15 March counts when
            // startDate is 09:00 on 15 March.
            decimal todayRevenue = mine.Where(r => (r.PaymentDate.Date == startDate.Date)).Sum(r => r.Amount);

            return new RevenueSummaryDTO
            {
                MonthRevenue = monthRevenue,
                YearRevenue = yearRevenue,
                TodayRevenue = todayRevenue,
            };
        }

        /// <summary>
        /// Returns the ten payers with the largest summed amounts, the revenue for each LGA and
        /// each revenue office sorted by amount descending, and an empty industries list. Payers
        /// are grouped by PayerID after rows with an empty ID or name are dropped, and each payer's
        /// name is taken from the first row in its group. For example, if the total is 1000 and
        /// payer A has 300, CalculatePercentage receives 300 and 1000.
        /// </summary>
        public async Task<TaxAgentComplianceDto> GetTaxAgentCompliance(string[] agencyCodes, DateTime startDate, DateTime endDate, string[] agencyLocations)
        {

            // PayerType "org" is set only here; the revenue summary above has no payer type
            // filter.
            CollectionFilter collectionFilter = new()
            {
                AgencyCodes = agencyCodes,
                StartDate = startDate,
                EndDate = endDate,
                PayerType = "org"
            };

            TaxPayerArchiveFilter taxpayerArchiveFilter = new()
            {
                AgencyLocations = agencyLocations,
            };


            // Step 1: Calculate Total Revenue 
            var extendedResult = _collectionService.CollectionReportsLocal(
                collectionFilter,
                taxpayerArchiveFilter,
                e => new
                {
                    e.Amount,
                    e.PayerID,
                    e.PayerName,
                    e.LgaName,
                    e.LgaId,
                    e.RevenueOfficeName,
                    e.RevenueOfficeId
                }
            );

            // Calculate total revenue
            decimal totalRevenue = extendedResult.Sum(r => r.Amount);

            // Step 2: Calculate Top 10 Taxpayers
            var taxpayerRevenues = extendedResult
                .Where(x => !string.IsNullOrEmpty(x.PayerID) && !string.IsNullOrEmpty(x.PayerName))
                .ToList()
                .GroupBy(x => x.PayerID)
                .Select(g => new
                {
                    PayerID = g.Key,
                    PayerName = g.FirstOrDefault()?.PayerName,
                    Amount = g.Sum(x => x.Amount)
                })
                .OrderByDescending(x => x.Amount)
                .Take(10)
                .ToDictionary(
                    k => k.PayerID,
                    v => new { v.PayerName, v.Amount }
                );

            // Convert to DTO
            var topTaxAgents = taxpayerRevenues.Select(kv => new TopTaxAgentsDto
            {
                Taxpayer = kv.Value.PayerName,
                Amount = kv.Value.Amount,
                PercentageContribution = CalculatePercentage(kv.Value.Amount, totalRevenue)
            }).ToList();

            // Step 3: Industries Classification
            var industriesClassification = new List<IndustriesClassificationDto>();

            // Step 4: Revenue Generation by LGA
            var revenueByLga = extendedResult
                .Where(x => !string.IsNullOrEmpty(x.LgaName) && !string.IsNullOrEmpty(x.LgaId))
                .ToList();

            // Totals are keyed by LgaId, so two LGAs with the same name stay separate; the
            // grouping below reads the same list, so each of its lookups finds its key.
            var lgaRevenueDictionary = revenueByLga
                .GroupBy(x => x.LgaId)
                .ToDictionary(
                    g => g.Key,
                    g => g.Sum(x => x.Amount)
                );

            // The LGA name shown is taken from the first row of each group.
            var lgaList = revenueByLga
                .GroupBy(x => x.LgaId)
                .Select(g => new RevenueLGADto
                {
                    LGA = g.FirstOrDefault()?.LgaName,
                    Amount = lgaRevenueDictionary[g.Key],
                    PercentageContribution = CalculatePercentage(lgaRevenueDictionary[g.Key], totalRevenue)
                })
                .OrderByDescending(x => x.Amount)
                .ToList();

            // Step 5: Revenue Generation by Tax Offices
            var taxOfficeRevenue = extendedResult
                .Where(x => !string.IsNullOrEmpty(x.RevenueOfficeId))
                .ToList();

            // Rows need only a RevenueOfficeId to be counted here, so a row with an empty office
            // name is still included.
            var taxOfficeRevenueDictionary = taxOfficeRevenue
                .GroupBy(x => x.RevenueOfficeId)
                .ToDictionary(
                    g => g.Key,
                    g => g.Sum(x => x.Amount)
                );

            // "Unknown" replaces only a null first-row name; an empty string is kept as it is.
            var revenueByTaxOffices = taxOfficeRevenue
                .GroupBy(x => x.RevenueOfficeId)
                .Select(g => new TaxOfficesRevenueDto
                {
                    TaxOffice = g.FirstOrDefault()?.RevenueOfficeName ?? "Unknown",
                    RevenueGenerated = taxOfficeRevenueDictionary[g.Key],
                    PercentageContribution = CalculatePercentage(taxOfficeRevenueDictionary[g.Key], totalRevenue)
                })
                .OrderByDescending(x => x.RevenueGenerated)
                .ToList();

            // Step 6: Compile the Final Result
            var taxAgentComplianceData = new TaxAgentComplianceDto
            {
                TopTaxAgents = topTaxAgents,
                IndustriesClassification = industriesClassification,
                RevenueLGA = lgaList,
                TaxOfficesRevenue = revenueByTaxOffices
            };

            return taxAgentComplianceData;
        }


    }
}
