/*
 * Builds the individual-payer compliance dashboard from a single collection query. The query is
 * filtered by agency codes, a date range, payer type "Ind" and the archive's agency locations, and
 * each row is projected to its amount plus payer, LGA and revenue-office fields. The rows are then
 * aggregated in memory into a top-ten payer list, revenue per LGA and revenue per tax office. Each
 * figure carries a percentage of the overall total.
 */
using MIS.Application.Collections;
using MIS.Application.Dashboard;
using MIS.Application.PayerRegistration;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MIS.Infrastructure.Services
{
    public partial class MetricService : IMetricService
    {
        public async Task<TaxpayerComplianceDto> GetMetricsAsync(string[] agencyCodes, DateTime startDate, DateTime endDate, string[] agencyLocations)
        {
            var collectionFilter = new CollectionFilter
            {
                AgencyCodes = agencyCodes,
                StartDate = startDate,
                EndDate = endDate,
                PayerType = "Ind"
            };
            var archiveFilter = new TaxPayerArchiveFilter
            {
                AgencyLocations = agencyLocations
            };
            var collectionResult = _collectionService.CollectionReportsLocal
            (
                collectionFilter,
                archiveFilter,
                e => new
                {
                    e.Amount,
                    e.PayerID,
                    e.PayerName,
                    e.LgaName,
                    e.LgaId,
                    e.RevenueOfficeName,
                    e.RevenueOfficeId
                });

            // The total covers every returned row, including rows dropped by the filters below, so
            // the shares in a list can sum to less than 100%.
            decimal totalRevenue = collectionResult.Sum(r => r.Amount);

            // Payers are grouped by ID and named from the group's first row, so rows of 100 and 50
            // for one ID give 150. The largest ten are kept, and since group keys are distinct the
            // dictionary build cannot hit a duplicate.
            var topTaxpayers = collectionResult.Where(x => !string.IsNullOrEmpty(x.PayerID) && !string.IsNullOrEmpty(x.PayerName)).ToList()
                 .GroupBy(x => x.PayerID)
                 .Select(g =>
                 {
                     var first = g.FirstOrDefault();
                     return new { PayerID = g.Key, PayerName = first?.PayerName, Amount = g.Sum(x => x.Amount) };
                 })
                 .OrderByDescending(x => x.Amount).Take(10).ToDictionary(k => k.PayerID, v => new { v.PayerName, v.Amount }).Select(kv =>
                     new TopTaxpayerDto
                     {
                         Taxpayer = kv.Value.PayerName,
                         Amount = kv.Value.Amount,
                         PercentageContribution = CalculatePercentage(kv.Value.Amount, totalRevenue)
                     })
                 .ToList();

            // No code fills this list, so the result always has an empty industry classification.
            var industriesClassification = new List<IndustriesClassificationDto>();

            // Rows are kept only when both the LGA name and ID are present; grouping is by ID, and
            // each LGA's name comes from its first row.
            var resultByLga = collectionResult.Where(x => !string.IsNullOrEmpty(x.LgaName) && !string.IsNullOrEmpty(x.LgaId)).ToList();

            var lgaRevenueDictionary = resultByLga.GroupBy(x => x.LgaId)
                .ToDictionary(g => g.Key, g => g.Sum(x => x.Amount));

            var revenueLGA = resultByLga.GroupBy(x => x.LgaId)
                .Select(g => new RevenueLGADto
                {
                    LGA = g.FirstOrDefault()?.LgaName,
                    Amount = lgaRevenueDictionary[g.Key],
                    PercentageContribution = CalculatePercentage(lgaRevenueDictionary[g.Key], totalRevenue)
                }).OrderByDescending(x => x.Amount).ToList();

            // Only the office ID is checked here, so an office's name, taken from its group's
            // first row, may still be empty.
            var resultByTaxOffice = collectionResult.Where(x => !string.IsNullOrEmpty(x.RevenueOfficeId)).ToList();

            var taxOfficeRevenueDictionary = resultByTaxOffice.GroupBy(x => x.RevenueOfficeId)
                .ToDictionary(g => g.Key, g => g.Sum(x => x.Amount));


            var taxOfficesRevenue = resultByTaxOffice
                .GroupBy(x => x.RevenueOfficeId)
                .Select(g => new TaxOfficesRevenueDto
                {
                    TaxOffice = g.FirstOrDefault().RevenueOfficeName,
                    RevenueGenerated = taxOfficeRevenueDictionary[g.Key],
                    PercentageContribution = CalculatePercentage(taxOfficeRevenueDictionary[g.Key], totalRevenue)
                }).OrderByDescending(x => x.RevenueGenerated).ToList();


            return new TaxpayerComplianceDto()
            {
                TopTaxpayers = topTaxpayers,
                IndustriesClassification = industriesClassification,
                RevenueLGA = revenueLGA,
                TaxOfficesRevenue = taxOfficesRevenue
            };
        }
    }
}
