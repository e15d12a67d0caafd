/*
 * Builds dashboard report data for assessments by loading them through AssessmentsAsync, filtered
 * by agency locations, agency codes and a date range, and then aggregating the rows in memory with
 * LINQ. The reports are an overall summary, yearly totals, month-by-month assessed and paid
 * amounts, totals per revenue code and per revenue office, per-payer totals within one office, and
 * the raw rows for one agent. The drill-down methods narrow the same query with an office id or an
 * agent identifier, so they pair with the summaries above them.
 */
using System.Globalization;
using MIS.Domain.Assessments.Assessment;
using MIS.Domain.Assessments.Assessment.DTOs;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using Microsoft.EntityFrameworkCore;

namespace MIS.Infrastructure.Repositories;

internal partial class AssessmentRepository : IAssessmentRepository
{
    public async Task<AssessmentSummaryDto> GetAssessmentSummaryAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations)
    {
        // Location filtering goes into the archive filter and dates and agency codes into the
        // assessment filter; every report below splits its arguments the same way.
        var assessments = await AssessmentsAsync(
            filter: new TaxPayerArchiveFilter { AgencyLocations = agencyLocations },
            filter2: new AssessmentFilter { StartDate = dateFrom, EndDate = dateTo, AgencyCodes = agencyCodes });

        // Grouping on a constant puts every row into one group so all totals come from a single
        // pass; an empty result produces no group, FirstOrDefault yields null, and the fallback
        // below applies. A null AmountPaid fails the "> 0" test, so rows paid 100, null and 0
        // count as one paid assessment.
        var summary = assessments
            .GroupBy(_ => 1)
            .Select(a => new AssessmentSummaryDto
            {
                TotalAssessmentsCount = a.Count(),
                TotalAssessmentValue = a.Sum(x => x.Amount ?? 0),
                TotalAssessmentPaidAmount = a.Sum(x => x.AmountPaid ?? 0),
                NumberOfAssessmentTypes = a.Select(x => x.RevenueCode).Distinct().Count(),
                TotalAssessmentsPaidCount = a.Count(x => x.AmountPaid > 0)

            }).FirstOrDefault();

        // Returns an all-zero summary instead of null when nothing matched.
        return summary ?? new AssessmentSummaryDto
        {
            TotalAssessmentValue = 0 ,
            TotalAssessmentsCount = 0,
            NumberOfAssessmentTypes = 0,
            TotalAssessmentPaidAmount = 0,
            TotalAssessmentsPaidCount = 0
        };
    }

    public async Task<IEnumerable<AssessmentTrendDto>> GetAssessmentTrendsAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations)
    {
        var assessments = await AssessmentsAsync(
            filter: new TaxPayerArchiveFilter { AgencyLocations = agencyLocations },
            filter2: new AssessmentFilter { StartDate = dateFrom, EndDate = dateTo, AgencyCodes = agencyCodes });

        // Reads DateCreated.Value, so every matched row must have a creation date or this throws.
        var trendCollection = assessments
            .GroupBy(a => new { a.DateCreated.Value.Year })
            .Select(g => new AssessmentTrendDto
            {
                Year = g.Key.Year,
                TotalAmount = g.Sum(x => x.Amount ?? 0)
            })
            .OrderBy(x => x.Year)
            .ToList();

        return trendCollection;
    }

    public async Task<AssessmentMonthTrendsCompare> GetAssessmentMonthTrendsAsync(DateTime dateFrom, DateTime dateTo, string[] agencyCodes, string[] agencyLocations)
    {
        var assessments = await AssessmentsAsync(
            filter: new TaxPayerArchiveFilter { AgencyLocations = agencyLocations },
            filter2: new AssessmentFilter { StartDate = dateFrom, EndDate = dateTo, AgencyCodes = agencyCodes });

        // Supplies every calendar month in the range so that months without assessments still
        // appear with a zero total.
        var monthsInRange = GetMonthsInRange(dateFrom, dateTo);

        // Totals are keyed by year and month, letting each month from the range be looked up
        // directly.
        var groupedData = assessments
            .GroupBy(a => new { a.DateCreated.Value.Year, a.DateCreated.Value.Month })
            .Select(g => new
            {
                g.Key.Year,
                g.Key.Month,
                TotalAmount = g.Sum(x => x.Amount ?? 0),
                AmountPaid = g.Sum(x => x.AmountPaid ?? 0)
            }).ToList();

        // The label is the current culture's abbreviated month name plus the year. The sort parses
        // that label back with the same culture and the "MMM yyyy" pattern, so the label format
        // and the parse pattern must change together.
        var assessmentTrend = monthsInRange.Select(month => new TrendData
        {
            Month = $"{CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(month.Month)} {month.Year}",
            TotalAmount = groupedData.FirstOrDefault(g => g.Year == month.Year && g.Month == month.Month)?.TotalAmount ?? 0
        }).OrderBy(x => DateTime.ParseExact(x.Month, "MMM yyyy", CultureInfo.CurrentCulture)).ToList();

        // Same month labels as the assessed series, but summing AmountPaid, so the two lists line
        // up month for month.
        var paidAssessmentTrend = monthsInRange.Select(month => new TrendData
        {
            Month = $"{CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(month.Month)} {month.Year}",
            TotalAmount = groupedData.FirstOrDefault(g => g.Year == month.Year && g.Month == month.Month)?.AmountPaid ?? 0,
        }).OrderBy(x => DateTime.ParseExact(x.Month, "MMM yyyy", CultureInfo.CurrentCulture)).ToList();

        return new AssessmentMonthTrendsCompare
        {
            AssessmentTrend = assessmentTrend,
            PaidAssessmentTrend = paidAssessmentTrend,
        };
    }

    /// <summary>
    /// Starts at the first day of dateFrom's month and adds a month while the date is not after
    /// dateTo. For 15 Nov 2023 to 10 Feb 2024 the steps are 1 Nov, 1 Dec, 1 Jan and 1 Feb, giving
    /// four months. The list is empty if dateTo falls before the first of dateFrom's month.
    /// </summary>
    private List<(int Year, int Month)> GetMonthsInRange(DateTime dateFrom, DateTime dateTo)
    {
        var months = new List<(int Year, int Month)>();


        for (var date = new DateTime(dateFrom.Year, dateFrom.Month, 1); date <= dateTo; date = date.AddMonths(1))
        {
            months.Add((date.Year, date.Month));
        }


        return months;
    }

    public async Task<IEnumerable<AssessmentTypeDto>> GetAssessmentTypesAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations)
    {
        var assessments = await AssessmentsAsync(
            filter: new TaxPayerArchiveFilter { AgencyLocations = agencyLocations },
            filter2: new AssessmentFilter { StartDate = dateFrom, EndDate = dateTo, AgencyCodes = agencyCodes });

        // Rows with a null RevenueCode form one group reported as "Unclassified"; the type name
        // comes from the group's first row.
        var assessmentTypeCollection = assessments
            .GroupBy(x => new
            {
                OtherInfo = x.RevenueCode
            })
            .Select(g => new AssessmentTypeDto
            {
                OtherInfo = g.Key.OtherInfo,
                Type = g.FirstOrDefault().RevenueCode ?? "Unclassified",
                TypeName = g.FirstOrDefault().RevenueName ?? "Unclassified",
                TotalAmount = g.Sum(x => x.Amount ?? 0),
                TotalCount = g.Count()
            })
            .ToList();

        return assessmentTypeCollection;
    }

    public async Task<IEnumerable<AssessmentRevenueOfficeSummaryDto>> GetAssessmentRevenueOfficeSummaryAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations)
    {
        var assessments = await AssessmentsAsync(
            filter: new TaxPayerArchiveFilter { AgencyLocations = agencyLocations },
            filter2: new AssessmentFilter { StartDate = dateFrom, EndDate = dateTo, AgencyCodes = agencyCodes });

        // Office names come from each group's first row, so if rows share an office id but differ
        // in name, only one name is reported.
        var results = assessments
        .GroupBy(x => new
        {
            x.RevenueOfficeId
        })
        .Select(g => new AssessmentRevenueOfficeSummaryDto
        {
            RevenueOfficeId = g.Key.RevenueOfficeId,
            RevenueOfficeName = g.FirstOrDefault().RevenueOfficeName,
            AssessmentTotalAmount = g.Sum(x => x.Amount ?? 0),
            AssessmentTotalCount = g.Count()
        })
        .ToList();

        return results;
    }

    public async Task<IEnumerable<AssessmentPayerDetailDto>> GetAssessmentPayerDetailsByRevenueOfficeIdAsync(int revenueOfficeId, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations)
    {
        var assessments = await AssessmentsAsync(
            filter: new TaxPayerArchiveFilter { AgencyLocations = agencyLocations,  RevenueOfficeId = revenueOfficeId },
            filter2: new AssessmentFilter { StartDate = dateFrom, EndDate = dateTo, AgencyCodes = agencyCodes });

        // Groups by agent identifier inside one revenue office. A null office id on the first row
        // is reported as 0, and the amount is summed as nullable decimals without the per-row zero
        // substitution used elsewhere.
        var results = assessments
                    .GroupBy(x => new
                    {
                        x.AgentUtin
                    })
                    .Select(g => new AssessmentPayerDetailDto
                    {
                        RevenueOfficeId = g.FirstOrDefault().RevenueOfficeId == null ? 0 : g.FirstOrDefault().RevenueOfficeId,
                        RevenueOfficeName = g.FirstOrDefault().RevenueOfficeName,
                        AgentUtin = g.Key.AgentUtin,
                        PayerName = g.FirstOrDefault().PayerName,
                        TotalAmount = g.Sum(a => (decimal?)a.Amount),
                        Count = g.Count()
                    })
                    .ToList();

        return results;
    }

    public async Task<IEnumerable<AssessmentDetailDto>> GetAssessmentDetailsByAgentUtinAsync(string agentUtin, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations)
    {
        // The agent identifier is applied twice, as the archive AgentUtin and as the only
        // PayerUtin, and the matching rows are returned without aggregation.
        var results = await AssessmentsAsync(
            filter: new TaxPayerArchiveFilter { AgencyLocations = agencyLocations, AgentUtin = agentUtin },
            filter2: new AssessmentFilter { StartDate = dateFrom, EndDate = dateTo, AgencyCodes = agencyCodes, PayerUtin = new string[] { agentUtin } });

        return results.ToList();
    }
}
