/*
 * Builds dashboard figures for a partial metrics service from collection records and
 * tax-certificate data. The two revenue methods pull collection rows through the collection
 * service's CollectionReportsLocal and keep only positive amounts. They then rank payers by summed
 * amount and return the top entries, each with a percentage of the filtered total. The two
 * certificate methods gather issuance trends, a type count, generation statistics and
 * issued/revoked counts, then combine them into one CertificatesMonitoringTabDto. One of them
 * fetches its inputs concurrently, rounds its percentages and wraps failures; the other fetches
 * them one after another and returns the DTO inside an anonymous wrapper.
 */
using MIS.Application.Assessment;
using MIS.Application.Collections;
using MIS.Application.Common.Interfaces;
using MIS.Application.Dashboard;
using MIS.Application.Dashboard.DTOs;
using MIS.Application.LGARegion;
using MIS.Application.PayerRegistration;
using MIS.Application.TaxCertificate.TaxCertifiicate.Queries;
using MIS.Domain.Assessments.Assessment.DTOs;
using MIS.Domain.Assessments.AssessmentAdjustment.DTOs;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.PayerRegistration.Payer.DTOs;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.TaxCertificates.TaxCertificate.DTOs;
using MIS.Domain.TaxCertificates.TaxCertificateTransfer.DTOs;
using MIS.Domain.TaxCertificates.TaxCertificateUsage.DTOs;
using MIS.Domain.TaxCertifiicates.TaxCertifiicate.DTOs;
using MIS.Domain.TaxPayerRegistration.TaxPayer.DTOs;
using MIS.Domain.Users.User.DTOs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MIS.Infrastructure.Services
{
    public partial class MetricService : IMetricService
    {
        /// <summary>
        /// Ranks payers by total positive collection amount within the given filters and returns
        /// the first count of them, each with its share of the overall filtered total. For example,
        /// payer A has rows of 100 and 50 and payer B has one row of 200, so the total is 350. With
        /// count 1, B (200) is kept, and its amount and the 350 total are passed to
        /// CalculatePercentage.
        /// </summary>
        public async Task<List<TopTaxpayerDto>> GetTop5TaxpayerRevenue(
    CollectionFilter collectionFilter, TaxPayerArchiveFilter userRegFilter, int count)
        {
            // Projects each collection row down to the amount and the payer, LGA and
            // revenue-office fields that the grouping below needs.
            var collectionReports = _collectionService.CollectionReportsLocal(collectionFilter, userRegFilter, x => new
            {
                x.Amount,
                PayerID = x.PayerId,
                x.PayerName,
                x.LgaId,
                x.LgaName,
                x.RevenueOfficeId,
                x.RevenueOfficeName
            });

            // Zero and negative rows are dropped before the total is taken, so neither the total
            // nor any payer sum includes refunds or empty rows.
            collectionReports = collectionReports.Where(x => x.Amount > 0);

            // Calculate total revenue
            decimal totalRevenue = collectionReports.Sum(x => x.Amount);

            // The grouping below works on this list, so the filtered rows are enumerated into
            // memory once rather than once per grouping.
            var reports = collectionReports.ToList();

            // Select top payers
            var topPayers = reports
                .GroupBy(x => x.PayerID)
                .Select(g => new
                {
                    PayerID = g.Key,
                    PayerName = g.FirstOrDefault()?.PayerName,
                    Amount = g.Sum(x => x.Amount)
                })
                .OrderByDescending(x => x.Amount)
                .Take(count)
                .ToDictionary(x => x.PayerID, v => new { v.PayerName, v.Amount });

            var lgaRevenueDictionary = reports
                .GroupBy(x => x.LgaId)
                .ToDictionary(g => g.Key, g => g.Sum(x => x.Amount));

            var lgaRevenues = reports
                .GroupBy(x => x.LgaId)
                .Select(g => new RevenueLGADto
                {
                    LGA = g.FirstOrDefault()?.LgaName,
                    Amount = lgaRevenueDictionary[g.Key],
                    PercentageContribution = CalculatePercentage(lgaRevenueDictionary[g.Key], totalRevenue)
                })
                .OrderByDescending(x => x.Amount)
                .ToList();

            var taxOfficeRevenueDictionary = reports
                .GroupBy(x => x.RevenueOfficeId)
                .ToDictionary(g => g.Key, g => g.Sum(x => x.Amount));

            var taxOfficeRevenues = reports
                .GroupBy(x => x.RevenueOfficeId)
                .Select(g => new TaxOfficesRevenueDto
                {
                    TaxOffice = g.FirstOrDefault().RevenueOfficeName,
                    RevenueGenerated = taxOfficeRevenueDictionary[g.Key],
                    PercentageContribution = CalculatePercentage(taxOfficeRevenueDictionary[g.Key], totalRevenue)
                })
                .OrderByDescending(x => x.RevenueGenerated)
                .ToList();

            // Each kept payer's amount is measured against the total of all positive rows, not
            // just the top payers, so the returned percentages can add up to less than 100.
            return topPayers.Select(kv => new TopTaxpayerDto
            {
                Taxpayer = kv.Value.PayerName,
                Amount = kv.Value.Amount,
                PercentageContribution = CalculatePercentage(kv.Value.Amount, totalRevenue)
            }).ToList();
        }
        /// <summary>
        /// Runs the same pipeline as GetTop5TaxpayerRevenue: positive rows only, grouped by
        /// PayerId, summed, sorted descending and cut to count. The results are shaped as
        /// TopTaxAgentsDto instead.
        /// </summary>
        public async Task<List<TopTaxAgentsDto>> GetTop5TaxAgentRevenue(
    CollectionFilter collectionFilter,
    TaxPayerArchiveFilter userRegFilter,
    int count)
        {
            // The positive-amount filter is chained directly onto the projection here, so every
            // later step sees only rows with Amount > 0.
            var collectionReports = _collectionService.CollectionReportsLocal(collectionFilter, userRegFilter, x => new
            {
                x.Amount,
                PayerID = x.PayerId,
                x.PayerName,
                x.LgaId,
                x.LgaName,
                x.RevenueOfficeId,
                x.RevenueOfficeName
            })
                .Where(x => x.Amount > 0);

            // Calculate total revenue
            decimal totalRevenue = collectionReports.Sum(x => x.Amount);

            // Grouping by PayerID yields unique keys, so the later ToDictionary call cannot fail
            // on a duplicate payer.
            var reports = collectionReports.ToList();

            // Select top payers
            var topPayers = reports
                .GroupBy(x => x.PayerID)
                .Select(g => new
                {
                    PayerID = g.Key,
                    PayerName = g.FirstOrDefault()?.PayerName,
                    Amount = g.Sum(x => x.Amount)
                })
                .OrderByDescending(x => x.Amount)
                .Take(count)
                .ToDictionary(x => x.PayerID, v => new { v.PayerName, v.Amount });

            var lgaRevenueDictionary = reports
                .GroupBy(x => x.LgaId)
                .ToDictionary(g => g.Key, g => g.Sum(x => x.Amount));

            var lgaRevenues = reports
                .GroupBy(x => x.LgaId)
                .Select(g => new RevenueLGADto
                {
                    LGA = g.FirstOrDefault()?.LgaName,
                    Amount = lgaRevenueDictionary[g.Key],
                    PercentageContribution = CalculatePercentage(lgaRevenueDictionary[g.Key], totalRevenue)
                })
                .OrderByDescending(x => x.Amount)
                .ToList();

            var taxOfficeRevenueDictionary = reports
                .GroupBy(x => x.RevenueOfficeId)
                .ToDictionary(g => g.Key, g => g.Sum(x => x.Amount));

            var taxOfficeRevenues = reports
                .GroupBy(x => x.RevenueOfficeId)
                .Select(g => new TaxOfficesRevenueDto
                {
                    TaxOffice = g.FirstOrDefault()?.RevenueOfficeName ?? "Unknown", // Handle potential null
                    RevenueGenerated = taxOfficeRevenueDictionary[g.Key],
                    PercentageContribution = CalculatePercentage(taxOfficeRevenueDictionary[g.Key], totalRevenue)
                })
                .OrderByDescending(x => x.RevenueGenerated)
                .ToList();

            // Amounts and percentages come from the same summed groups and filtered total as in
            // the taxpayer version.
            return topPayers.Select(kv => new TopTaxAgentsDto
            {
                Taxpayer = kv.Value.PayerName,
                Amount = kv.Value.Amount,
                PercentageContribution = CalculatePercentage(kv.Value.Amount, totalRevenue)
            }).ToList();
        }

        /// <summary>
        /// Assembles the certificate monitoring tab for a date range and set of agency codes.
        /// Trends, type distribution and statistics are fetched concurrently; the issued/revoked
        /// split is fetched afterwards. Percentages are rounded to two places.
        /// </summary>
        public async Task<CertificatesMonitoringTabDto> GetCertificatesMonitoringsTab(DateTime startDate, DateTime endDate, string[] agencyCodes)
        {
            // Any failure in fetching or shaping is rethrown as an InvalidOperationException, with
            // the original exception kept as the inner exception.
            try
            {
                // The statistics and revocation lookups take this filter object, while the trend
                // and type lookups take the raw dates and codes.
                var vwTaxCertificateRequest = new VwTaxCertificateFilter
                {
                    StartDate = startDate,
                    EndDate = endDate,
                    AgencyCodes = agencyCodes
                };

                // Fetch all necessary data in parallel where possible
                var issuanceTrendsTask = GetCertificateIssuanceTrends(startDate, endDate, agencyCodes);
                // The three lookups are started before any of them is awaited, so they run at the
                // same time.
                var certificateTypeTask = GetCertificatesTypeDistribution(startDate, endDate, agencyCodes);
                // This filter instance is shared with the revocation lookup below.
                var certificateStatsTask = GetCertificateStatsData(vwTaxCertificateRequest);

                // WhenAll waits for all three tasks; if any of them faults, the exception surfaces
                // here and is caught by the handler.
                await Task.WhenAll(issuanceTrendsTask, certificateTypeTask, certificateStatsTask);

                // These tasks have already completed, so the awaits only unwrap their results.
                var issuanceTrends = await issuanceTrendsTask;
                var certificateType = await certificateTypeTask;
                var certificateStats = await certificateStatsTask;

                // The revocation lookup runs on its own after the concurrent batch has finished.
                List<BasicKeyValuePairModel> certificateData = await GetCertificateRevocationData(vwTaxCertificateRequest);


                // Safely lookup by name
                int issuedCount = certificateData.FirstOrDefault(x => x.Name == "Issued")?.Count ?? 0;
                // A missing "Revoked" entry falls back to 0 through the null-conditional lookup,
                // the same way "Issued" does.
                int revokedCount = certificateData.FirstOrDefault(x => x.Name == "Revoked")?.Count ?? 0;
                // The total counts only issued and revoked certificates, so the two percentages
                // always add up to 100 when the total is nonzero.
                int totalCount = issuedCount + revokedCount;

                // Percentages
                float certRevocationPercentage = totalCount > 0 ? (revokedCount / (float)totalCount) * 100 : 0;
                // For example, 45 issued and 5 revoked give a total of 50, so revocation is 10%
                // and issued is 90%. A total of 0 gives 0 for both instead of dividing by zero.
                float certIssuedPercentage = totalCount > 0 ? (issuedCount / (float)totalCount) * 100 : 0;

                // Enumerating the trend result yields the month values; each month is paired by
                // position with the entry at the same index in issuanceTrends.Data.
                var issuanceTrendList = issuanceTrends.ToList();

                // The distribution always holds one entry, which carries the full type count and a
                // fixed 100% share.
                var certificateTypeList = new List<CertificateTypeDistributionDto>
                {
                    new CertificateTypeDistributionDto
                    {
                        // This label is fixed and does not come from the fetched type data.
                        CertificateType = "Certificates of Payment",
                        Count = certificateType.Count,
                        Percentage = 100.0m
                    }
                };


                // Create monitoring tab data
                return new CertificatesMonitoringTabDto
                {
                    TotalCertificates = certificateType.Count,
                    TotalGeneratedCertificates = certificateStats.TotalCertsGenerated,
                    TotalBuySecureCertificates = certificateStats.TotalBuySecure,
                    TotalSinglePaymentCertificates = certificateStats.TotalSinglePayment,
                    RevokedCertificates = revokedCount,
                    IssuedCertificates = issuedCount,
                    CertificatesPercentageRevocation = Math.Round(certRevocationPercentage, 2),
                    CertificatePercentageIssued = Math.Round(certIssuedPercentage, 2),
                    CertificateTypeData = certificateTypeList,
                    CertificateIssuanceTrends = issuanceTrendList.Select((month, index) => new CertificateIssuanceTrendDto
                    {
                        Month = month,
                        CertificatesIssued = issuanceTrends.Data[index]
                    }).ToList()
                };

            }
            catch (Exception ex)
            {
                // The message is generic; the actual cause travels only as the inner exception.
                throw new InvalidOperationException("Failed to retrieve certificate monitoring tab data", ex);
            }
        }
        /// <summary>
        /// Builds the same monitoring DTO as GetCertificatesMonitoringsTab, but awaits each lookup
        /// in turn. Percentages are not rounded and exceptions are not wrapped. The result is an
        /// anonymous object whose MonitoringTabData property holds the DTO.
        /// </summary>
        public async Task<dynamic> GetCertificatesMonitoring(DateTime startDate, DateTime endDate, List<string> agencyCodes)
        {
            // The agency list is copied into an array for the filter, so a null agencyCodes throws
            // here before any lookup runs.
            var taxCertificateRequest = new VwTaxCertificateFilter
            {
                StartDate = startDate,
                EndDate = endDate,
                AgencyCodes = agencyCodes.ToArray()
            };

            // Fetch certificate issuance trends
            var issuanceTrends = await GetCertificateIssuanceTrends(startDate, endDate, agencyCodes);

            // Fetch certificates data (type and count)
            var certificateType = await GetCertificatesTypeDistribution(startDate, endDate, agencyCodes);

            // The same filter instance is passed to both the revocation and statistics lookups.
            List<BasicKeyValuePairModel> certificateData = await GetCertificateRevocationData(taxCertificateRequest);


            // Fetch certificate statistics
            var certificateStats = await GetCertificateStatsData(taxCertificateRequest);


            // Safely lookup by name
            int revokedCount = certificateData.Where(x => x.Name == "Revoked").Select(x => x.Count).FirstOrDefault();
            // FirstOrDefault on the projected ints returns 0 when no entry has the name "Issued".
            int issuedCount = certificateData.Where(x => x.Name == "Issued").Select(x => x.Count).FirstOrDefault();

            // As in the tab method, the total counts only issued and revoked certificates.
            int totalCount = issuedCount + revokedCount;

            // Percentages
            float certRevocationPercentage = ((float)revokedCount / Math.Max(totalCount, 1)) * 100;
            // Math.Max keeps the divisor at least 1. When the total is 0 the numerators are also
            // 0, so both percentages come out as 0. For example, 3 revoked out of 12 gives 25%.
            float certIssuedPercentage = ((float)issuedCount / Math.Max(totalCount, 1)) * 100;

            // Create certificate type distribution
            var certificateTypeMonitorings = new List<CertificateTypeDistributionDto>
            {
                new CertificateTypeDistributionDto
                {
                    // This one-entry distribution has the same fixed label and 100% share as in
                    // the tab method.
                    CertificateType = "Certificates of Payment",
                    Count = certificateType.Count,
                    Percentage = 100.0m
                }
            };

            // Create certificate issuance trends
            var issuanceTrendMonitorings = new List<CertificateIssuanceTrendDto>();
            // The loop runs to issuanceTrends.Length and indexes Months and Data at the same
            // position, so both must hold at least that many entries.
            for (int i = 0; i < issuanceTrends.Length; i++)
            {
                // Each trend value is cast to int before it is stored as the count for its month.
                issuanceTrendMonitorings.Add(new CertificateIssuanceTrendDto
                {
                    Month = issuanceTrends.Months[i],
                    CertificatesIssued = (int)issuanceTrends.Data[i]
                });
            }

            // Create monitoring tab data
            var monitoringTabData = new CertificatesMonitoringTabDto
            {
                TotalCertificates = certificateType.Count,
                TotalGeneratedCertificates = certificateStats.TotalCertsGenerated,
                TotalBuySecureCertificates = certificateStats.TotalBuySecure,
                TotalSinglePaymentCertificates = certificateStats.TotalSinglePayment,
                RevokedCertificates = revokedCount,
                IssuedCertificates = issuedCount,
                CertificatesPercentageRevocation = certRevocationPercentage,
                CertificatePercentageIssued = certIssuedPercentage,
                CertificateTypeData = certificateTypeMonitorings,
                CertificateIssuanceTrends = issuanceTrendMonitorings
            };

            // Because the return type is dynamic, callers reach the DTO through the
            // MonitoringTabData property of this anonymous object.
            return new
            {
                MonitoringTabData = monitoringTabData
            };
        }
    }
}
