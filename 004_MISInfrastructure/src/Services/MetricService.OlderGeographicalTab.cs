/*
 * Builds the geographical insights tab from one set of collection rows, filtered by agency codes,
 * date range and agency locations. The same rows are summed three ways: by LGA, by revenue office,
 * and by region. Regions come from an LGA-to-region lookup that is awaited after the LGA and
 * office groups are built. Every percentage divides a group's sum by the grand total of all
 * fetched rows, and is rounded to two decimals only in the final projection.
 */
using MIS.Application.Collections;
using MIS.Application.Dashboard;
using MIS.Application.Dashboard.DTOs;
using MIS.Application.LGARegion;
using MIS.Application.PayerRegistration;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;

namespace MIS.Infrastructure.Services;

public partial class MetricService : IMetricService
{
    public async Task<GeographicalInsightsTabDto> GetGeographicalInsightsTabAsync(string[] agencyCodes,
        DateTime startDate,
        DateTime endDate, string[] agencyLocations)
    {
        var result = new GeographicalInsightsTabDto();
        var input = new TaxPayerArchiveFilter() { AgencyLocations = agencyLocations };

        var queryParam = new CollectionFilter()
        {
            AgencyCodes = agencyCodes,
            StartDate = startDate,
            EndDate = endDate
        };

        // Only the five projected fields are carried forward, and every aggregation below reads
        // this single result.
        var collections = _collectionService.CollectionReportsLocal(queryParam, input,
            e => new
            {
                e.Amount,
                e.LgaName,
                e.LgaId,
                e.RevenueOfficeName,
                e.RevenueOfficeId
            });

        // The total includes rows with no LGA or office id, so the LGA shares, or the office
        // shares, can add up to less than 100.
        var totalRevenue = collections.Sum(r => r.Amount);

        var lgaRevenues = collections.Where(x => !string.IsNullOrEmpty(x.LgaId)).ToList();
        // Holds each LGA's summed amount. The lookup below reads back the same value as the
        // group's own sum. For example, an LGA summing 300 out of a total of 1000 gets 30.
        var lgRevenueDictionary = lgaRevenues
            .GroupBy(x => x.LgaId)
            .ToDictionary(
                g => g.Key,
                g => g.Sum(x => x.Amount)
            );

        // A group whose first LgaName is null becomes a null entry, which is dropped before the
        // sort and projection below.
        var lgaRevenuesRaw = lgaRevenues
            .GroupBy(x => x.LgaId)
            .Select(r => r.Select(a => a.LgaName).FirstOrDefault() is not null
                ? new RevenueLGADto()
                {
                    Amount = r.Sum(x => x.Amount),
                    LGA = r.Select(x => x.LgaName).FirstOrDefault(),
                    PercentageContribution =
                        r.Any() &&
                        lgRevenueDictionary.Any(x => x.Key == r.Key)
                            ? lgRevenueDictionary.FirstOrDefault(x => x.Key == r.Key).Value / totalRevenue *
                              100
                            : 0,
                    LgaId = r.Key
                }
                : null);

        // The nulls are removed first, so the null-forgiving sort key never sees a null, and the
        // largest LGA comes first.
        var lgaRevenuesResult = lgaRevenuesRaw.Where(x => x is not null).OrderByDescending(x => x!.Amount).ToList();

        // Offices follow the same pattern as LGAs, keyed by RevenueOfficeId. Rows with an empty
        // office id still count in the total.
        var taxOfficesRevenues = collections.Where(x => !string.IsNullOrEmpty(x.RevenueOfficeId)).ToList();
        var taxOfficeRevenueDictionary = taxOfficesRevenues
            .GroupBy(x => x.RevenueOfficeId)
            .ToDictionary(
                g => g.Key,
                g => g.Sum(x => x.Amount)
            );

        var taxOfficesRevenuesRaw = taxOfficesRevenues
            .GroupBy(x => x.RevenueOfficeId)
            .Select(r => r.Select(a => a.RevenueOfficeName).FirstOrDefault() is not null
                ? new TaxOfficesRevenueDto()
                {
                    RevenueGenerated = r.Sum(x => x.Amount),
                    TaxOffice = r.Select(x => x.RevenueOfficeName).FirstOrDefault(),
                    PercentageContribution =
                        r.Any() &&
                        taxOfficeRevenueDictionary.Any(x => x.Key == r.Key)
                            ? taxOfficeRevenueDictionary.FirstOrDefault(x => x.Key == r.Key).Value /
                              totalRevenue * 100
                            : 0,
                    RevenueOfficeId = r.Key
                }
                : null);

        var taxOfficesRevenuesResult = taxOfficesRevenuesRaw.Where(x => x is not null).OrderByDescending(x => x!.RevenueGenerated).ToList();

        // The lookup's integer LgaId is compared as a string with the collection's LgaId in the
        // join below.
        var regions = await _lgaRegionService.GetLgaRegionsWithNamesAsync();

        // A left join: an LGA row with no region match falls into "Unclassified". An LGA matched
        // by several region entries adds its amount to each of those regions. Only rows with a
        // non-empty LgaId take part.
        var regionsRevenue = lgaRevenues
            .GroupJoin(
                regions,
                data => data.LgaId,
                lr => lr.LgaId.ToString(),
                (data, regionGroup) => new { data, regionGroup }
            )
            .SelectMany(
                a => a.regionGroup.DefaultIfEmpty(),
                (a, lr) => new
                {
                    a.data.Amount,
                    RegionName = lr?.RegionName ?? "Unclassified"
                }
            )
            .GroupBy(
                g => g.RegionName,
                g => g.Amount
            )
            .Select(grouped => new
            {
                Region = grouped.Key,
                Sum = grouped.Sum()
            });

        // Regions carry plain sums with no percentage and are ordered from highest revenue down.
        result.RegionsBelteNo = regionsRevenue
            .Select(r => new RegionRevenueDto()
            {
                Region = r.Region!,
                Revenue = r.Sum
            })
            .OrderByDescending(r => r.Revenue)
            .ToList();

        // Math.Round without a mode rounds a midpoint to the even digit, so 12.345 becomes 12.34,
        // while 33.3333 becomes 33.33.
        result.RevenueByLga = lgaRevenuesResult.Select(l => new LgaRevenueDto()
        {
            LGA = l.LGA,
            Revenue = l.Amount,
            PercentageContribution = Math.Round(l.PercentageContribution, 2)
        }).ToList();

        result.RevenueByTaxOffices = taxOfficesRevenuesResult.Select(t => new TaxOfficeRevenueDto()
        {
            TaxOffice = t.TaxOffice,
            Revenue = t.RevenueGenerated,
            PercentageContribution = Math.Round(t.PercentageContribution, 2)
        }).ToList();

        return result;
    }
}
