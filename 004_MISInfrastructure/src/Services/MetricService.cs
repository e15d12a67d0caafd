/*
 * Builds the read-only figures behind a set of revenue dashboards by combining calls to injected
 * application services with raw SQL run through Dapper on connections those services create.
 * GetDashboardDataAsync is the main entry. It awaits the service totals, the two compliance
 * methods and GetRevenueOverviewAsync one after another, then folds their results into a single
 * DashboardDto. GetRevenueOverviewAsync turns flat payment rows into a nested tree by LGA, region,
 * station, channel, revenue, agency, year and month, and both the dashboard and GetRevenueSummary
 * read that tree. The other public methods run independently of each other, sharing only the
 * readonly injected services and, in some cases, the two private percentage helpers. No method
 * keeps state between calls.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dapper;
using MIS.Application.Assessments;
using MIS.Application.Collections;
using MIS.Application.Dashboard;
using MIS.Application.Dashboard.DTOs;
using MIS.Application.LGARegion;
using MIS.Application.PayerRegistration;
using MIS.Application.RevenueAndBudget;
using MIS.Application.TaxCertificateService;
using MIS.Domain.Assessments.Assessment;
using MIS.Domain.Assessments.Assessment.DTOs;
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.TaxOffice;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Infrastructure.Helpers;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;

namespace MIS.Infrastructure.Services;

public partial class MetricService : IMetricService
{
    /// <summary>
    /// Set once in the constructor and only read afterwards. The revenue-and-budget and collection
    /// services also hand out the database connections that the raw queries use.
    /// </summary>
    private readonly IRevenueAndBudgetService _revenueAndBudgetService;
    private readonly ITaxCertificateService _taxCertificateService;
    private readonly IAssessmentService _assessmentService;
    private readonly ICollectionService _collectionService;
    private readonly ILgaRegionService _lgaRegionService;
    private readonly IRevenueBudgetService _revenueBudgetService;
    private readonly IOptions<AppSettings> _appSettings;

    /// <summary>
    /// Stores each injected dependency as given, with no null checks, so a missing service only
    /// shows up when a method first calls it.
    /// </summary>
    public MetricService(ICollectionService collectionService, IRevenueBudgetService revenueBudgetService,
        IAssessmentService assessmentService, ITaxCertificateService taxCertificateService,
        IRevenueAndBudgetService revenueAndBudgetService,
        ILgaRegionService lgaRegionService,
        IOptions<AppSettings> appSettings)
    {
        _collectionService = collectionService;
        _revenueBudgetService = revenueBudgetService;
        _assessmentService = assessmentService;
        _taxCertificateService = taxCertificateService;
        _revenueAndBudgetService = revenueAndBudgetService;
        _appSettings = appSettings;
        _lgaRegionService = lgaRegionService;
    }

    /// <summary>
    /// Awaits each source in turn rather than in parallel, so total latency is the sum of all the
    /// calls. No call reads another's result; only the figures derived from the revenue overview
    /// tree share an input.
    /// </summary>
    public async Task<DashboardDto> GetDashboardDataAsync(DateTime startDate, DateTime endDate, string?[] agencyCodes, string[] agencyLocations)
    {
        // Supplies the agency, staff and taxpayer head counts that are copied into the DTO.
        var totalAccessedTaxpayers = await _revenueAndBudgetService.GetTotalAccessedTaxpayersAsync(startDate, endDate, agencyCodes, agencyLocations);

        // Both compliance calls get CancellationToken.None, so a dashboard request cannot cancel
        // them. The agent result also supplies TaxAgentComplianceRate through its
        // AverageComplianceScore.
        var taxpayerCompliance = await GetTaxpayerComplianceAsync(startDate, endDate, agencyCodes, agencyLocations, CancellationToken.None);

        var taxAgentCompliance = await GetTaxAgentsComplianceAsync(startDate, endDate, agencyCodes, agencyLocations, CancellationToken.None);

        // Certificate counts are filtered by agency and date only; the location array is not
        // passed to this call.
        var certificateSummary = await _taxCertificateService
                                .GetTaxCertificateCountByTypeAsync(startDate, endDate, agencyCodes);

        // The null-forgiving operator assumes the service returns a sequence. ToList materializes
        // it once, so the several NGN sums below do not enumerate the source again.
        var totalAssessment = (await _assessmentService.GetAssessmentTotalPaidAsync(
                    startDate, endDate,
                    agencyCodes))!.ToList();

        // Provides the remittance block of the DTO: the generated, outstanding, remitted, pending
        // and rejected totals.
        var totalRevenueGenerated = await _revenueAndBudgetService.GetRevenueSummaryAsync(startDate, endDate, agencyCodes, agencyLocations);

        // Note the parameter order of GetRevenueOverviewAsync: codes and locations come first,
        // then the date range as optional arguments. The returned tree drives RevenueGenerated,
        // the this-year, this-month and today totals, RevenueByAgency and the top-five list.
        var latestRevenueStatus = await GetRevenueOverviewAsync(agencyCodes, agencyLocations, startDate, endDate);

        // Walks every level of the tree down to each month bucket and adds up TotalAmount,
        // counting a null YearlyTotals list as 0. For example, month buckets of 100 and 250 under
        // one agency plus one of 50 elsewhere give 400.
        var revenueByAgency = (from l in latestRevenueStatus.LgaRevenues from r in l.Regions from s in r.Stations from rc in s.Channels from t in rc.RevenueTypes from rs in t.RevenueSummary from ps in rs.PaySummary select (ps.YearlyTotals?.Sum(o => o.TotalAmount) ?? 0)).Sum();

        // Ranks LGAs by the sum of all month buckets below them, across every year in range, and
        // keeps the first five. With fewer LGAs the list is shorter, and ties keep the tree's
        // order because OrderByDescending is stable.
        var topFivePerformingLgas = latestRevenueStatus.LgaRevenues
                                    .Select(x => new RevenueGeneratedDto
                                    {
                                        LgaName = x.Name,
                                        LgaCode = x.Code,
                                        RevenueThisYear = x.Regions.SelectMany(r => r.Stations).SelectMany(s => s.Channels).SelectMany(c => c.RevenueTypes).SelectMany(t => t.RevenueSummary).SelectMany(rs => rs.PaySummary).Sum(ps => ps.YearlyTotals.Sum(yearly => yearly.TotalAmount)),
                                    })
                                    .OrderByDescending(x => x.RevenueThisYear)
                                    .Take(5)
                                    .ToList();

        // Assessment figures count only rows whose CurrencyCode is NGN, so other currencies add 0.
        // AssessmentsGenerated and AmountAssessed both take TotalAmount, while RevenueCollection
        // and TaxBilled both take AmountPaid. The month and today totals filter each PaySummary's
        // AgencyRevenueDetails against DateTime.Now, which is the server's local clock.
        return new DashboardDto()
        {
            RevenueGenerated = latestRevenueStatus.LgaRevenues.Sum(r => r.Total),
            AssessmentsGenerated = totalAssessment.Sum(x => x.CurrencyCode == "NGN" ? x.TotalAmount : 0),
            RevenueCollection = totalAssessment.Sum(x => x.CurrencyCode == "NGN" ? x.AmountPaid : 0),
            Agencies = totalAccessedTaxpayers.Agencies,
            Staffs = totalAccessedTaxpayers.Staffs,
            Taxpayers = totalAccessedTaxpayers.Taxpayers,
            TaxpayerCompliance = taxpayerCompliance,
            TaxAgentCompliance = taxAgentCompliance,
            TaxAgentComplianceRate = taxAgentCompliance.AverageComplianceScore,
            AssessmentSummary = new AssessmentSummaryDto()
            {
                AmountAssessed = totalAssessment.Sum(x => x.CurrencyCode == "NGN" ? x.TotalAmount : 0),
                TaxBilled = totalAssessment.Sum(x => x.CurrencyCode == "NGN" ? x.AmountPaid : 0)
            },
            PaymentRemittances = new PaymentRemittancesDto()
            {
                TotalRevenueGenerated = totalRevenueGenerated.TotalGenerated,
                TotalOutstanding = totalRevenueGenerated.TotalOutstanding,
                TotalRemitted = totalRevenueGenerated.TotalRemitted,
                TotalPending = totalRevenueGenerated.TotalRemittancePending,
                TotalRejected = totalRevenueGenerated.TotalRemittanceRejected
            },
            CertificateSummary = certificateSummary.ToList(),
            TotalRevenueThisYear = latestRevenueStatus.LgaRevenues.SelectMany(r => r.Regions).SelectMany(s => s.Stations).SelectMany(s => s.Channels).SelectMany(c => c.RevenueTypes).SelectMany(t => t.RevenueSummary).SelectMany(rs => rs.PaySummary).Sum(ps => ps.YearlyTotals.Sum(yearly => yearly.TotalAmount)),
            TotalRevenueThisMonth = latestRevenueStatus.LgaRevenues.SelectMany(r => r.Regions).SelectMany(s => s.Stations).SelectMany(s => s.Channels).SelectMany(c => c.RevenueTypes).SelectMany(t => t.RevenueSummary).SelectMany(rs => rs.PaySummary).Sum(ps => ps.AgencyRevenueDetails.Where(a => a.TaxYear == DateTime.Now.Year && a.TaxMonth == DateTime.Now.Month).Sum(a => a.Amount)),
            TotalRevenueToday = latestRevenueStatus.LgaRevenues.SelectMany(r => r.Regions).SelectMany(s => s.Stations).SelectMany(s => s.Channels).SelectMany(c => c.RevenueTypes).SelectMany(t => t.RevenueSummary).SelectMany(rs => rs.PaySummary).Sum(ps => ps.AgencyRevenueDetails.Where(a => a.TaxYear == DateTime.Now.Year && a.TaxMonth == DateTime.Now.Month && a.TaxDay == DateTime.Now.Day).Sum(a => a.Amount)),
            TopFivePerformingLgas = topFivePerformingLgas,
            RevenueByAgency = revenueByAgency
        };
    }

    /// <summary>
    /// Combines the service's remittance totals with two direct SQL aggregations over
    /// dbo.Remittances. Each aggregation runs from startDate up to the database server's current
    /// time.
    /// </summary>
    public async Task<RevenueSummaryDTO> GetRevenueSummary(DateTime startDate, string?[] agencyCodes, string[] agencyLocations)
    {
        // Disposed when the method returns; both Dapper queries below share it.
        using var connection = _revenueAndBudgetService.CreateConnection();

        // Called without dates, and used only to look up LGA codes by name once the top-ten list
        // is built.
        var resultV2 = await GetRevenueOverviewAsync(agencyCodes!, agencyLocations);
        var summary = await _revenueAndBudgetService.GetRevenueSummary(startDate, agencyCodes, agencyLocations);

        // Totals remitted amounts per channel. This query takes only the start date, so it covers
        // all agencies and locations. Remittances whose ChannelCode has no Channel row drop out of
        // the inner join.
        var channelRevenueSummaryQuery = @"
                SELECT
                    p.ChannelCode Code,
                    SUM(p.AmountPaid) AmountPaid,
                    Channel.Name,
                    Channel.Type
                FROM dbo.Remittances p
                JOIN Channel ON Channel.Code = p.ChannelCode
                WHERE p.CreatedAt BETWEEN @StartDate AND GETDATE()
                GROUP BY p.ChannelCode, Channel.Name,Channel.Type";

        // Columns map onto ChannelRevenueSummaryDTO by alias; Code is the remittance's
        // ChannelCode.
        var channelRevenueSummary = await connection.QueryAsync<ChannelRevenueSummaryDTO>(channelRevenueSummaryQuery, new { StartDate = startDate });

        // The count parameters let an empty or null filter mean no restriction. Dapper expands IN
        // @AgencyCodes into one parameter per element, and an empty list matches nothing, so the
        // count test must come first. TOP 10 applies after grouping and sorting by the summed
        // amount.
        var topTenLGARevenueQuery = @"
                SELECT TOP 10
                    Lga.Name, Lga.Code,
                    SUM(p.AmountPaid) AmountPaid
                FROM dbo.Remittances p
                JOIN Lga ON Lga.Code = p.LgaCode 
                WHERE p.CreatedAt BETWEEN @StartDate AND GETDATE()
                    AND (@AgencyCodeCount = 0 OR p.AgencyCode IN @AgencyCodes)
                    AND (@AgencyLocationCount = 0 OR p.LocationCode IN @AgencyLocations)
                GROUP BY p.LgaCode, Lga.Name, Lga.Code
                ORDER BY AmountPaid DESC";

        // Null arrays become empty arrays here, with the count set to 0, so Dapper always has a
        // list to expand.
        var topTenLGARevenueResult = (await connection.QueryAsync<LgaRevenueDTO>(topTenLGARevenueQuery,
                new
                {
                    StartDate = startDate,
                    AgencyCodes = agencyCodes ?? Array.Empty<string?>(),
                    AgencyCodeCount = agencyCodes?.Length ?? 0,
                    AgencyLocations = agencyLocations ?? Array.Empty<string>(),
                    AgencyLocationCount = agencyLocations?.Length ?? 0,
                })).ToList();

        // TotalRemitted adds the two remitted figures. For example, 700 remitted by collection
        // agents and 300 by IGR give 1,000.
        var result = new RevenueSummaryDTO
        {
            TotalGenerated = summary.RevenueGenerated,
            TotalOutstanding = summary.Outstanding,
            TotalRemitted = summary.RevenueRemittedByCollectionAgent + summary.RevenueRemittedByIGR,
            TotalRemittanceRejected = summary.RevenueRemittanceRejected,
            TotalRemittancePending = summary.PendingRemittances,
            ChannelRevenueSummary = channelRevenueSummary.ToList(),
            TopTenLgaRevenueSummary = topTenLGARevenueResult
        };

        // Replaces each SQL-provided Code with the code of the first LGA in the overview tree that
        // has the same name. When no name matches, Code becomes an empty string. Matching is an
        // exact, case-sensitive string comparison.
        result.TopTenLgaRevenueSummary.ForEach(r =>
        {
            r.Code = resultV2.LgaRevenues.FirstOrDefault(l => l.Name == r.Name)?.Code ?? "";
        });

        return result;
    }


    /// <summary>
    /// Loads payment rows through the collection service and tags each with LGA and station names
    /// from the agency's LGA-station map. It then groups them into a nested tree. Null dates are
    /// passed through to the collection filter unchanged.
    /// </summary>
    public async Task<RevenueOverviewDashV2Dto> GetRevenueOverviewAsync(
        string[] agencyCodes,
        string[] locationCodes,
        DateTime? fromDate = null,
        DateTime? toDate = null)
    {
        // Holds flattened rows with year and month derived from the payment date; the grouping
        // below reads only this list.
        var importantFields = new List<RevenueOverviewDataImportantFields>();

        // The first filter narrows collections by agency and date, the second by location.
        var revenueCollections = await _collectionService
                                        .RevenueCollectionAsync(new() { AgencyCodes = agencyCodes, StartDate = fromDate, EndDate = toDate },
                                                                new() { AgencyLocations = locationCodes });

        var latestRevenueStatus = new RevenueOverviewDashV2Dto();

        // The LGA-station map is also returned on the result. Only payments whose LgaCode appears
        // in it survive the join below.
        latestRevenueStatus.MdaLgaStations = await _lgaRegionService.GetMdaLgaStations(agencyCodes);

        // Inner join on LgaCode, so a payment with no map entry is dropped. A payment whose LGA
        // has several map entries is emitted once per entry, each tagged with a different station.
        // For example, an LGA mapped to two stations turns one payment of 100 into two rows of
        // 100.
        var recentPayments = (from p in revenueCollections
                              join lga in latestRevenueStatus.MdaLgaStations on p.LgaCode equals lga.LgaCode
                              select new
                              {
                                  p.AmountPaid,
                                  lga.LgaCode,
                                  lga.LgaName,
                                  lga.StationCode,
                                  lga.StationName,
                                  p.RegionCode,
                                  p.RegionName,
                                  p.RevenueName,
                                  p.ChannelCode,
                                  p.ChannelName,
                                  PaymentDate = p.CreatedAt,
                                  p.AgencyCode,
                                  p.AgencyName,
                                  p.RevenueCode
                              }).ToList();

        // TaxYear and TaxMonth come from the payment's CreatedAt, not from a separate tax period
        // column. The year and month levels of the tree therefore follow when the payment was
        // recorded.
        recentPayments.ForEach(p =>
            importantFields.Add(new RevenueOverviewDataImportantFields
            {
                LgaCode = p.LgaCode,
                LgaName = p.LgaName,
                StationCode = p.StationCode,
                StationName = p.StationName,
                AmountPaid = p.AmountPaid,
                PaymentDate = p.PaymentDate,
                RegionCode = p.RegionCode,
                RegionName = p.RegionName,
                RevenueName = p.RevenueName,
                ChannelCode = p.ChannelCode,
                ChannelName = p.ChannelName,
                TaxYear = p.PaymentDate.Year,
                TaxMonth = p.PaymentDate.Month,
                AgencyCode = p.AgencyCode,
                AgencyName = p.AgencyName,
                RevenueCode = p.RevenueCode
            }));

        // Groups by name at every level (LGA, region, station, channel, revenue, agency, year,
        // month) and takes each node's Code from the first row of its group, so two codes sharing
        // a name merge into one node. Regions and channels sort by name, stations by descending
        // total, and years and months ascending. LGAs, revenue types and agencies keep
        // first-appearance order. Each month bucket sums AmountPaid and keeps its rows as
        // AgencyRevenueDetails. RegionTotal sums every row of the region, so rows of 100, 200 and
        // 50 give 350.
        latestRevenueStatus.LgaRevenues = importantFields.GroupBy(p => p.LgaName)
            .Select(lga => new LgaRevenueDto()
            {
                Name = lga.Key,
                Code = lga.Select(p => p.LgaCode).FirstOrDefault(),
                Regions = lga.GroupBy(p => p.RegionName)
                            .Select(region => new RegionRevenueDto()
                            {
                                Name = region.Key,
                                Code = region.Select(p => p.RegionCode).FirstOrDefault(),
                                RegionTotal = region.Sum(p => p.AmountPaid),
                                Stations = region.GroupBy(p => p.StationName)
                                                .Select(station => new StationRevenueDto()
                                                {
                                                    Name = station.Key,
                                                    Code = station.Select(p => p.StationCode).FirstOrDefault(),
                                                    Channels = station.GroupBy(p => p.ChannelName)
                                                                    .Select(channel => new ChannelRevenueDto()
                                                                    {
                                                                        Name = channel.Key,
                                                                        Code = channel.Select(p => p.ChannelCode).FirstOrDefault(),
                                                                        RevenueTypes = channel.GroupBy(p => p.RevenueName).Select(revenue => new RevenueTypeDto
                                                                        {
                                                                            RevenueCode = revenue.Select(p => p.RevenueCode).FirstOrDefault(),
                                                                            Name = revenue.Key,
                                                                            RevenueSummary = revenue.GroupBy(x => x.AgencyName).Select(agency => new AgencyRevenueDto()
                                                                            {
                                                                                AgencyCode = agency.Select(p => p.AgencyCode).FirstOrDefault(),
                                                                                Name = agency.Key,
                                                                                PaySummary = agency.GroupBy(p => p.TaxYear)
                                                                                            .Select(year => new PaySummaryDto()
                                                                                            {
                                                                                                Year = year.Key,
                                                                                                YearlyTotals = year.GroupBy(p => p.TaxMonth)
                                                                                                                .Select(m => new YearlyTotalDto()
                                                                                                                {
                                                                                                                    Month = m.Key,
                                                                                                                    TotalAmount = m.Sum(p => p.AmountPaid),
                                                                                                                    AgencyRevenueDetails = m
                                                                                                                })
                                                                                                                .OrderBy(m => m.Month)
                                                                                                                .ToList()
                                                                                            }).OrderBy(year => year.Year)
                                                                                            .ToList()
                                                                            }).ToList()
                                                                        }).ToList()
                                                                    }).OrderBy(channel => channel.Name)
                                                                    .ToList()
                                                }).OrderByDescending(station => station.Channels.Sum(c => c.RevenueTypes.Sum(rt => rt.RevenueSummary.Sum(rs => rs.PaySummary.Sum(ps => ps.YearlyTotals.Sum(yearly => yearly.TotalAmount)))))).ToList()
                            }).OrderBy(region => region.Name)
                            .ToList()
            }).ToList();

        // The LGA total is filled after the tree exists, from each region's RegionTotal.
        latestRevenueStatus.LgaRevenues.ForEach(lga => lga.Total = lga.Regions.Sum(r => r.RegionTotal));

        return latestRevenueStatus;
    }

    /// <summary>
    /// Calculate growth percentage
    /// </summary>
    private static decimal CalculateGrowth(decimal previousAmount, decimal currentAmount)
    {
        // Returns the percentage change from previousAmount to currentAmount, rounded to two
        // places with Math.Round's default banker's rounding. A zero base returns 0 instead of
        // dividing by zero, so growth from nothing reads as no growth. For example, 200 to 250
        // gives 25.00 and 200 to 150 gives -25.00.
        if (previousAmount == decimal.Zero)
        {
            return decimal.Zero;
        }

        return Math.Round((currentAmount - previousAmount) / previousAmount * 100, 2);
    }

    /// <summary>
    /// Calculate percentage distribution
    /// </summary>
    private static decimal CalculatePercentage(decimal amount, decimal totalAmount)
    {
        // Gives amount as a percentage of totalAmount, rounded to two places; any total at or
        // below zero yields 0. For example, 45 of 180 gives 25.00, and an amount above the total
        // gives more than 100.
        return Math.Round(totalAmount > 0 ? amount / totalAmount * 100 : decimal.Zero, 2);
    }

    /// <summary>
    /// Counts existing and newly registered taxpayers for the filters and sums what the new payers
    /// have paid, matching remittances to new payers by payer name. Three queries run in sequence
    /// on one connection: existing taxpayers, then new registrations in the date range, then paid
    /// remittances for those names.
    /// </summary>
    public async Task<TaxpayerComplianceDto> GetTaxpayerComplianceAsync(DateTime startDate, DateTime endDate,
        string?[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken)
    {
        // Dapper opens this connection for each query when it is closed and closes it again
        // afterwards.
        var connection = _collectionService.CreateConnection();

        // 1) Existing Compliance
        var sqlExisting = @"
        WITH FilteredTaxpayers AS 
        (
            SELECT
                Id,
                TaxpayerId
            FROM Taxpayers WITH (NOLOCK)
            WHERE YEAR(CreatedAt) <= YEAR(@EndDate)
              AND (@AgencyCodeCount = 0 OR Mda IN @AgencyCodes)
        ),
        FilteredArchived AS
        (
            SELECT
                Id,
                TaxpayerId
            FROM TaxpayerArchives WITH (NOLOCK)
            WHERE YEAR(CreatedAt) <= YEAR(@EndDate)
              AND (@AgencyLocationCount = 0 OR LocationCode IN @AgencyLocations)
        )

        SELECT 
            ta.IndividualId,
            ta.Name,
            ta.CreatedAt
        FROM FilteredTaxpayers AS tax
        JOIN TaxpayerArchives AS ta WITH (NOLOCK)
            ON tax.TaxpayerId = ta.Id
        JOIN FilteredArchived AS fa
            ON fa.Id = ta.Id
        WHERE ta.IndividualId IS NOT NULL
          AND YEAR(ta.CreatedAt) <= YEAR(@EndDate);
    ";

        // Each returned row counts as one taxpayer below, so an archive row joined by more than
        // one Taxpayers row appears more than once.
        var resultOutstanding = await connection.QueryAsync<ExistingProjection>(sqlExisting, new
        {
            StartDate = startDate,
            EndDate = endDate,
            AgencyCodes = agencyCodes,
            AgencyCodeCount = agencyCodes?.Length ?? 0,
            AgencyLocations = agencyLocations,
            AgencyLocationCount = agencyLocations?.Length ?? 0
        });

        // New payers are Taxpayers rows created between the start and end dates, with both ends
        // inclusive through BETWEEN. The payer name and type are read from the linked archive.
        var resultNewPayers = (await connection.QueryAsync<NewPayersComplianceDto>(@"
            SELECT 
                tp.TaxpayerId,
                tp.CreatedAt,
                ta.Name as PayerName,
                ta.PayerType
                FROM Taxpayers as tp WITH (NOLOCK)
            JOIN TaxpayerArchives as ta WITH (NOLOCK) ON ta.Id = tp.TaxpayerId
            WHERE tp.CreatedAt BETWEEN @StartDate AND @EndDate
                AND (@AgencyCodeCount = 0 OR Mda IN @AgencyCodes)
                AND (@AgencyLocationCount = 0 OR LocationCode IN @AgencyLocations)",
            new
            {
                StartDate = startDate,
                EndDate = endDate,
                AgencyCodes = agencyCodes,
                AgencyCodeCount = agencyCodes?.Length ?? 0,
                AgencyLocations = agencyLocations,
                AgencyLocationCount = agencyLocations?.Length ?? 0
            })).ToList();

        // Names may repeat. If no new payers were found the array is empty; Dapper's expansion of
        // an empty IN list matches no rows, so every paid total below is 0.
        var payerNames = resultNewPayers.Select(x => x.PayerName).ToArray();

        // Selects remitted, not-deleted remittances tied to a paid assessment with BillType 0 and
        // a tax year up to the end date's year. The link to new payers is the assessment's
        // PayerName, so any assessment carrying the same name is counted. There is no lower date
        // bound.
        var sqlNew = @"
        SELECT 
            a.PayerName,
            r.AmountPaid,
            a.PayerType,
            a.CreatedAt,
            rev.Code as RevenueCode, rev.Name as RevenueName,
            Lga.Code as LgaCode, Lga.Name as LgaName, 
            Region.Code as RegionCode, Region.Name as RegionName, 
            Station.Code as StationCode, Station.Name as StationName,
            r.AgencyCode , ag.Name as AgencyName

        FROM Remittances r WITH (NOLOCK)
        JOIN Assessments AS a WITH (NOLOCK) 
            ON a.AssessmentGeneratedId = r.AssessmentGeneratedId
            JOIN Revenue AS rev WITH (NOLOCK) ON rev.Code = r.RevenueCode
            JOIN Lga WITH (NOLOCK) ON Lga.Code = r.LgaCode
            JOIN Region WITH (NOLOCK) ON Region.Code = r.RegionCode
            JOIN Station WITH (NOLOCK) ON Station.Code = r.StationCode
            JOIN Agency AS ag WITH (NOLOCK) ON ag.Code = r.AgencyCode
        WHERE a.PayerName IN @PayerNames
            AND r.IsRemitted = 1
            AND a.IsPaid = 1
            AND a.BillType = 0
            AND r.DeleteStatus = 0
            AND r.TaxYear <= year(@EndDate)
        ";

        var paidNewPayers = (await connection.QueryAsync<NewPayersCompliance>(sqlNew,
            new { PayerNames = payerNames, EndDate = endDate })).ToList();

        // A field-by-field copy of the registration rows; its row count and distinct names feed
        // the new-payer figures.
        var newPayers = resultNewPayers
            .Select(x => new NewPayersComplianceDto
            {
                TaxpayerId = x.TaxpayerId,
                CreatedAt = x.CreatedAt,
                PayerName = x.PayerName,
                PayerType = x.PayerType
            }).ToList();

        // One entry per existing-taxpayer row, returned as PayerCompliance.
        var individuals = resultOutstanding
            .Select(x => new IndividualComplianceDto
            {
                AccountId = x.IndividualId,
                CreatedAt = x.CreatedAt,
            }).ToList();

        // 4) REVENUE CONTRIBUTION QUERY
        var paidNewPayersGrouped = paidNewPayers.ToList();
        // One entry per remittance row, largest payment first, returned as
        // RevenueGeneratedRaNewPayers.
        var paidNewPayerQuery = paidNewPayersGrouped.OrderByDescending(x => x.AmountPaid).ToList();

        var individualPayments = paidNewPayersGrouped.Where(x => x.PayerType == "Ind").ToList();
        // Groups the individual-type rows by name, type and assessment CreatedAt, so a payer with
        // assessments created at two different times yields two entries. For example, remittances
        // of 100 and 50 against one assessment and 30 against another give entries of 150 and 30.
        var paidIndividuals = individualPayments.GroupBy(x => new { x.PayerName, x.PayerType, x.CreatedAt }).Select(
                t => new PayerComplianceDto
                {
                    PayerName = t.Key.PayerName ?? "",
                    AmountPaid = t.Sum(a => a.AmountPaid),
                    CreatedAt = t.Key.CreatedAt,
                    PayerType = t.Key.PayerType,
                })
            .ToList();

        // Counts rows of the existing-taxpayer query, duplicates included; it is the denominator
        // of every percentage below.
        var totalTaxpayers = resultOutstanding.ToList().Count();

        int compliantCount = 0;
        int outstandingCount = 0;

        // Divides distinct new-payer names by existing taxpayers; for example, 30 distinct names
        // against 600 taxpayers give 5. The two sets come from different queries, so nothing keeps
        // this at or below 100, and it is not rounded.
        decimal? newPayersPercentage = totalTaxpayers == 0
            ? 0
            : (newPayers.DistinctBy(a=>a.PayerName).Count() / (decimal)totalTaxpayers) * 100.0M;

        decimal? indivCompliancePercentage = totalTaxpayers == 0
            ? 0
            : ((decimal)compliantCount / totalTaxpayers) * 100.0M;

        decimal? indivOutstandingPercentage = totalTaxpayers == 0
            ? 0
            : ((decimal)outstandingCount / totalTaxpayers) * 100.0M;

        // Both sums cover every paid row, so the individual share is a plain ratio of the two: 250
        // out of 1,000 gives 25.
        decimal totalRevenueFromAllTaxpayers = paidNewPayers.Sum(p => p.AmountPaid);
        decimal totalRevenueFromIndividuals =
            paidNewPayers
                .Where(p => p.PayerType == "Ind")
                .Sum(p => p.AmountPaid);

        // Stays 0 when there is no paid revenue, which avoids dividing by zero.
        decimal individualsRevenueShare = 0;

        if (totalRevenueFromAllTaxpayers > 0)
        {
            individualsRevenueShare =
                (totalRevenueFromIndividuals / totalRevenueFromAllTaxpayers) * 100.0M;
        }

        // Counts registration rows, so repeated names count again here, while the percentage above
        // counts each name once.
        int newPayerTotal = newPayers.Count();
        // Outstanding minus the total of new payers, which counts duplicate names. The result is
        // floored at zero when the new payers outnumber the outstanding count.
        var nonCompliantCount = Math.Max(outstandingCount - newPayerTotal, 0);
        // NewPayersCompliance repeats the all-payer paid total as a separate field.
        // RevenueGeneratedRaIndividuals is sorted by amount, largest first.
        return new TaxpayerComplianceDto
        {
            TotalTaxpayers = totalTaxpayers,
            CompliantCount = compliantCount,
            OutstandingCount = outstandingCount,

            NonCompliantCount = nonCompliantCount,
            NewPayersCount = newPayerTotal,

            CompliancePercentage = indivCompliancePercentage,
            OutstandingPercentage = indivOutstandingPercentage,
            NewPayersPercentage = newPayersPercentage,
            IndividualsCount = paidIndividuals.Count,
            IndividualsRevenueShare = individualsRevenueShare,

            PayerCompliance = individuals,
            NewPayersCompliance = paidNewPayers.Select(x => x.AmountPaid).Sum(),
            RevenueGeneratedRaNewPayers = paidNewPayerQuery,

            RevenueGeneratedRaIndividuals = paidIndividuals.OrderByDescending(x => x.AmountPaid).ToList()
        };
    }

    /// <summary>
    /// Runs the same new-payer lookup as the taxpayer method, together with a taxpayer count and a
    /// tax-agent registration query. It returns amounts and payer lists for new and individual
    /// payers.
    /// </summary>
    public async Task<TaxAgentComplianceDto> GetTaxAgentsComplianceAsync(DateTime startDate, DateTime endDate,
        string?[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken)
    {
        var connection = _collectionService.CreateConnection();

        // Only the number of rows is used below. Unlike in the taxpayer method, the agency and
        // location filters sit directly in one WHERE clause over the joined tables.
        var resultTotalTaxpayers = (await connection.QueryAsync<ExistingProjection>(
            @"SELECT 
                    ta.IndividualId as AccountId,
                    ta.CreatedAt
                    FROM Taxpayers as tp WITH (NOLOCK)
                    JOIN TaxpayerArchives as ta WITH (NOLOCK) ON ta.Id = tp.TaxpayerId
                    WHERE ta.IndividualId IS NOT NULL 
                        AND YEAR(ta.CreatedAt) <= year(@EndDate)
                        AND (@MDACount = 0 OR Mda IN @MDA) 
                        AND (@LocationCodeCount = 0 OR LocationCode IN @LocationCode)",
            new { StartDate = startDate, EndDate = endDate, MDA = agencyCodes, MDACount = agencyCodes?.Length ?? 0, LocationCode = agencyLocations, LocationCodeCount = agencyLocations?.Length ?? 0 })).ToList();

        // Same registration query as in the taxpayer method: Taxpayers rows created between the
        // two dates, inclusive.
        var result = (await connection.QueryAsync<NewPayersComplianceDto>(
            @"SELECT 
                    tp.TaxpayerId,
                    tp.CreatedAt,
                    ta.Name as PayerName,
                    ta.PayerType
                    FROM Taxpayers as tp WITH (NOLOCK)
                    JOIN TaxpayerArchives as ta WITH (NOLOCK) ON ta.Id = tp.TaxpayerId
                    WHERE tp.CreatedAt BETWEEN @StartDate AND @EndDate 
                    AND (@MDACount = 0 OR Mda IN @MDA) 
                    AND (@LocationCodeCount = 0 OR LocationCode IN @LocationCode)",
            new
            {
                StartDate = startDate,
                EndDate = endDate,
                MDA = agencyCodes,
                MDACount = agencyCodes?.Length ?? 0,
                LocationCode = agencyLocations,
                LocationCodeCount = agencyLocations?.Length ?? 0
            })).ToList();

        // Reads tax-agent registrations through the tax-agent, archive and payer-registration
        // tables, limited to those created no later than the end date's year.
        var result2 = (await connection.QueryAsync<ExistingTaxAgentProjection>(
                @"SELECT 
                tpr.[TaxPayerType],
                    pr.RefId,
                    pr.CreatedAt
                    FROM  [dbo].[TaxpayerPayerRegTaxAgents] as tpr  WITH (NOLOCK)
                    JOIN [dbo].[TaxpayerPayerRegTaxAgentArchives] as tprp WITH (NOLOCK) ON tprp.TaxpayerPayerRegTaxAgentId = tpr.Id 
                    JOIN [dbo].[PayerRegistrationTaxAgents] as pr WITH (NOLOCK) ON pr.RefId = tprp.Id
                    WHERE YEAR(pr.CreatedAt) <= year(@EndDate)
                        AND (@MDACount = 0 OR Mda IN @MDA) 
                        AND (@LocationCodeCount = 0 OR LocationCode IN @LocationCode)",
                new
                {
                    StartDate = startDate,
                    EndDate = endDate,
                    MDA = agencyCodes,
                    MDACount = agencyCodes?.Length ?? 0,
                    LocationCode = agencyLocations,
                    LocationCodeCount = agencyLocations?.Length ?? 0
                }
            )).ToList();

        // Same paid-remittance query as in the taxpayer method, matched by the assessment's
        // PayerName.
        var sql = @"
    SELECT 
        a.PayerName,
        r.AmountPaid,
        a.PayerType,
        a.CreatedAt,
        rev.Code as RevenueCode, rev.Name as RevenueName,
        Lga.Code as LgaCode, Lga.Name as LgaName, 
        Region.Code as RegionCode, Region.Name as RegionName, 
        Station.Code as StationCode, Station.Name as StationName,
        r.AgencyCode , ag.Name as AgencyName
    FROM Remittances r WITH (NOLOCK)
    JOIN Assessments AS a WITH (NOLOCK) 
        ON a.AssessmentGeneratedId = r.AssessmentGeneratedId
        JOIN Revenue AS rev WITH (NOLOCK) 
        ON rev.Code = r.RevenueCode

        JOIN Lga WITH (NOLOCK) ON Lga.Code = r.LgaCode
        JOIN Region WITH (NOLOCK) ON Region.Code = r.RegionCode
        JOIN Station WITH (NOLOCK) ON Station.Code = r.StationCode
        JOIN Agency AS ag WITH (NOLOCK) ON ag.Code = r.AgencyCode

    WHERE a.PayerName IN @PayerNames
        AND r.IsRemitted = 1
        AND a.IsPaid = 1
        AND a.BillType = 0
        AND r.DeleteStatus = 0
        AND r.TaxYear <= year(@EndDate)
    ";

        // Repeated names become repeated IN parameters; an empty array makes the query return
        // nothing.
        var payerNames = result.Select(x => x.PayerName).ToArray();
        var paymentData = await connection.QueryAsync<NewPayersCompliance>(sql,
            new { PayerNames = payerNames, EndDate = endDate });

        // Denominator of the new-payer percentage.
        var totalTaxpayersCount = resultTotalTaxpayers.Count();

        decimal amountFromNewPayers = 0;
        decimal amountFromIndividuals = 0;

        // SQL matches names under the database collation, while the check below compares strings
        // exactly in C#. If the collation ignores case, a row whose name differs only in case
        // counts as individual revenue but not as new-payer revenue. Each test scans the
        // registration list, so the loop's cost grows with both list sizes.
        foreach (var x in paymentData)
        {
            var isNewPayer = result.Any(a => a.PayerName == x.PayerName);
            var isIndividual = x.PayerType == "Ind";

            if (isNewPayer)
                amountFromNewPayers += x.AmountPaid;

            if (isIndividual)
                amountFromIndividuals += x.AmountPaid;
        }

        // Uses the same grouping as the individual list in the taxpayer method (name, type and
        // assessment CreatedAt), largest total first.
        var revenueContributionNew = paymentData
            .Where(p => result.Any(a => a.PayerName == p.PayerName))
            .GroupBy(x => new { x.PayerName, x.PayerType, x.CreatedAt })
            .Select(t => new PayerComplianceDto
            {
                PayerName = t.Key.PayerName ?? "",
                AmountPaid = t.Sum(a => a.AmountPaid),
                CreatedAt = t.Key.CreatedAt,
                PayerType = t.Key.PayerType,
            })
            .OrderByDescending(x => x.AmountPaid)
            .ToList();

        // As above, but restricted to individual-type rows and left in first-appearance order.
        var revenueContributionIndividual = paymentData
            .Where(p => result.Any(a => a.PayerName == p.PayerName) && p.PayerType == "Ind")
            .GroupBy(x => new { x.PayerName, x.PayerType, x.CreatedAt })
            .Select(t => new PayerComplianceDto
            {
                PayerName = t.Key.PayerName ?? "",
                AmountPaid = t.Sum(a => a.AmountPaid),
                CreatedAt = t.Key.CreatedAt,
                PayerType = t.Key.PayerType,
            })
            .ToList();

        var agentCompliances = new List<AgentComplianceDto>();

        // percentages
        var newPayerCompliancePercentage =
            (totalTaxpayersCount == 0) ? 0 : ((decimal)result.Count() / totalTaxpayersCount) * 100.0M;

        // Collects every output value in one anonymous object, which the return copies field by
        // field. Payers keeps the first registration row per payer name.
        var aggregated = new
        {
            TotalAgents = 0,
            RequiredBeforeCount = 0,
            MetRequiredBeforeCount = 0,
            RequiredAfterCount = 0,
            MetRequiredAfterCount = 0,
            ManualCount = 0,
            ComplianceRequiredBeforePercentage = 0.0M,
            ComplianceRequiredAfterPercentage = 0.0M,
            AgentCompliances = agentCompliances,
            AverageComplianceScore = 0,
            NewPayerComplianceAmount = amountFromNewPayers,
            NewPayerCompliancePercentage = newPayerCompliancePercentage,
            IndividualAmountPaid = amountFromIndividuals,
            Payers = result.DistinctBy(a => a.PayerName).ToList(),
            RevenueGeneratedRaNewPayers = revenueContributionNew,
            RevenueGeneratedRaIndividuals = revenueContributionIndividual
        };

        // Returned as negativeTaxAgents, a new empty list.
        var negativeNewPayers = new List<AgentComplianceDto>();
        // Return the full TaxAgentComplianceDto
        return new TaxAgentComplianceDto
        {
            TotalAgents = aggregated.TotalAgents,
            RequiredBeforeCount = aggregated.RequiredBeforeCount,
            MetRequiredBeforeCount = aggregated.MetRequiredBeforeCount,
            ComplianceRequiredBeforePercentage = aggregated.ComplianceRequiredBeforePercentage,
            RequiredAfterCount = aggregated.RequiredAfterCount,
            MetRequiredAfterCount = aggregated.MetRequiredAfterCount,
            ComplianceRequiredAfterPercentage = aggregated.ComplianceRequiredAfterPercentage,
            ManualCount = aggregated.ManualCount,
            AgentCompliances = aggregated.AgentCompliances,
            AverageComplianceScore = aggregated.AverageComplianceScore,
            NewPayerComplianceAmount = aggregated.NewPayerComplianceAmount,
            NewPayerCompliancePercentage = aggregated.NewPayerCompliancePercentage,
            IndividualAmountPaid = aggregated.IndividualAmountPaid,
            Payers = aggregated.Payers,
            RevenueGeneratedRaNewPayers = aggregated.RevenueGeneratedRaNewPayers,
            RevenueGeneratedRaIndividuals = aggregated.RevenueGeneratedRaIndividuals,
            negativeTaxAgents = negativeNewPayers
        };
    }

    #region LGA Revenue Trend

    /// <summary>
    /// Builds the geography view: revenue per LGA with percentage shares, a region view with
    /// station amounts from remittances, and lookup lists for the LGAs that appear in that revenue.
    /// The revenue is limited to remittances created in the date range for the given agencies and
    /// locations.
    /// </summary>
    public async Task<GeographicalInsightsTabDto> GetGeographicalInsightsAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken)
    {
        // Disposed on return; every query in the method runs on it.
        using var connection = _revenueAndBudgetService.CreateConnection();

        // ROLLUP adds a subtotal row per LGA name and a grand-total row. COALESCE turns their null
        // codes into 'Top Values', along with the nulls of remittances that find no LGA through
        // the LEFT JOIN. Sorting by amount descending puts the grand total first.
        const string query = @"
            SELECT 
                COALESCE(l.Name, 'Top Values') AS Name,
                COALESCE(l.Code, 'Top Values') AS Code,
                SUM(r.AmountPaid) AmountPaid
            FROM Remittances r
            LEFT JOIN Lga l ON l.Code = r.LgaCode
            WHERE 
                r.AmountPaid IS NOT NULL
                AND r.CreatedAt BETWEEN @StartDate AND @EndDate
                AND (@AgencyCodeCount = 0 OR r.AgencyCode IN @AgencyCodes)
                AND (@AgencyLocationCount = 0 OR r.LocationCode IN @AgencyLocations)
            GROUP BY ROLLUP(l.Name, l.Code)
            ORDER BY AmountPaid DESC";

        // Sums remittances per LGA, region and station. Inner joins drop remittances whose LGA,
        // region or station code has no matching row.
        const string query2 = @"
            Select
                p.LgaCode,
                Lga.Name as LgaName,
                Region.Code as RegionCode,
                Region.Name as RegionName,
                p.StationCode,
                Station.Name as StationName,
                SUM(p.AmountPaid) AmountPaid
            from Remittances p
            join Lga on Lga.Code = p.LgaCode
            JOIN Region WITH (NOLOCK) ON Region.Code = p.RegionCode
            JOIN Station WITH (NOLOCK) ON Station.Code = p.StationCode
            WHERE p.AmountPaid is not null
            and p.CreatedAt BETWEEN @StartDate AND @EndDate
            AND (@AgencyCodeCount = 0 OR p.AgencyCode IN @AgencyCodes)
            AND (@AgencyLocationCount = 0 OR p.LocationCode IN @AgencyLocations)
            group by 
                p.LgaCode,
                Lga.Name,
                Region.Code,
                Region.Name,
                p.StationCode,
                Station.Name";

        // Holds the LGA detail rows plus the ROLLUP rows until the removal below.
        var result = (await connection.QueryAsync<LgaRevenueDTOs>(query,
            new
            {
                StartDate = startDate,
                EndDate = endDate,
                AgencyCodes = agencyCodes,
                AgencyCodeCount = agencyCodes?.Length ?? 0,
                AgencyLocations = agencyLocations,
                AgencyLocationCount = agencyLocations?.Length ?? 0
            })).ToList();

        // Nests the station sums by LGA name and then by region name, taking each region's codes
        // from its first row. The chain is not materialized, so it is re-evaluated over the
        // buffered rows each time the join below enumerates it.
        var resultRemittances = (await connection.QueryAsync<RemittanceRegionStation>(query2,
                new
                {
                    StartDate = startDate,
                    EndDate = endDate,
                    AgencyCodes = agencyCodes,
                    AgencyCodeCount = agencyCodes?.Length ?? 0,
                    AgencyLocations = agencyLocations,
                    AgencyLocationCount = agencyLocations?.Length ?? 0
                }))
            .GroupBy(x => x.LgaName)
            .Select(g => new
            {
                LgaName = g.Key,
                Regions = g.Select(x => new
                {
                    RegionCode = x.RegionCode,
                    RegionName = x.RegionName,
                    StationName = x.StationName,
                    Amount = x.AmountPaid,
                    LgaCode = x.LgaCode,
                    StationCode = x.StationCode
                })
                .GroupBy(x => x.RegionName)
                .Select(rg => new
                {
                    RegionName = rg.Key,
                    RegionCode = rg.First().RegionCode,
                    LgaCode = rg.First().LgaCode,
                    Stations = rg.Select(r => new
                    {
                        StationCode = r.StationCode,
                        StationName = r.StationName,
                        AmountPaid = r.Amount,
                    }),
                })
            });

        // Drops rows without a code, and the ROLLUP subtotal and grand-total rows, before the codes
        // are collected for the lookups below.
        result.RemoveAll(x => x.Code is null || x.Code == "Top Values");
        // Collects the distinct LGA codes of the remaining detail rows. They drive the region,
        // station and LGA-region lookups, and an empty array makes those lookups return nothing.
        var codes = result.Select(x => x.Code).Distinct().ToArray();

        // Returns one row per region of each listed LGA.
        const string query3 = @"SELECT lga.Code LgaCode,r.Code RegionCode,r.Name RegionName,lga.Name LgaName
            from Lga lga
            inner join Region r on r.LgaCode=lga.Code
            WHERE lga.Code in @Codes";

        // Returns active LGA-region-station links for the listed LGAs, with the station name.
        var stationQuery = @"
            select 
            l.Code as LgaCode,
            R.Code as RegionCode,
            lrs.StationCode,
            s.Name as StationName
            from LgaRegionStation lrs 
            JOIN Lga l on l.Code = lrs.LgaCode
            JOIN Region r on r.Code = lrs.RegionCode
            JOIN Station s on s.Code = lrs.StationCode 
            where lrs.DeleteStatus=0
            AND l.Code IN @Codes";
        // DistinctBy keeps the first link per station code, so a station linked to several regions
        // appears under only one of them.
        var stationQueryResult = (await connection.QueryAsync<StationReport>(stationQuery, new { Codes = codes })).DistinctBy(x => x.StationCode);

        // Pairs every region of an LGA with that LGA's total, so an LGA with three regions and a
        // total of 900 yields three rows of 900.
        var response = (await connection.QueryAsync<LgaRegionReportView>(query3, new { Codes = codes }))
            .Join(result, reg => reg.LgaCode, res => res.Code, (reg, res) => new
            {
                res.Name,
                res.Code,
                res.AmountPaid,
                reg.LgaCode,
                reg.LgaName,
                reg.RegionCode,
                reg.RegionName
            });

        // Left-joins each region row to the remittance group of its LGA name, then groups by LGA
        // name and region code. In each Region, Name holds the region code and Code the LGA code.
        // Stations lists every station in the LGA's remittance group across all its regions, or is
        // null when the LGA has no group. AmountPaid sums the LGA total per row, so with one row
        // per group it equals that total.
        var result__ = (from r in response
                        join rr in resultRemittances on r.LgaName equals rr.LgaName into rg
                        from rrr in rg.DefaultIfEmpty()
                        group new
                        {
                            r.Code,
                            r.Name,
                            r.LgaCode,
                            r.LgaName,
                            r.RegionCode,
                            r.RegionName,
                            r.AmountPaid,
                            Stations = rrr?.Regions.SelectMany(x => x.Stations).Select(x => new Station
                            {
                                Code = x.StationCode,
                                Name = x.StationName,
                                AmountPaid = x.AmountPaid
                            }).ToList()
                        }
                        by new { r.LgaName, r.RegionCode }
            into grouped
                        select new Region
                        {
                            Name = grouped.Key.RegionCode,
                            Code = grouped.First().LgaCode,
                            AmountPaid = grouped.Sum(x => x.AmountPaid),
                            Stations = grouped.First().Stations
                        }).ToList();

        // Builds 49 random colours keyed 1 to 49, each a '#' followed by six hex digits from a
        // value below 0x1000000. Every key drawn below exists, so each entry gets a colour, though
        // colours change on each call and may repeat.
        var concurrentColor = new ConcurrentDictionary<int, string>();
        Random rand = new();
        for (int i = 1; i < 50; i++)
        {
            concurrentColor.TryAdd(i, "#" + rand.Next(0x1000000).ToString("X6"));
        }

        // A zero total is replaced by 1 so the division below cannot fail; every percentage is
        // then 0. For example, an LGA with 200 of an 800 total gets 25, unrounded.
        var totalRevenueGenerated = result.Sum(x => x.AmountPaid) == default ? 1 : result.Sum(x => x.AmountPaid);
        var revenueContribution = result
            .Where(x => x.Code is not null)
            .Select(x => new RevenueContributionDto
            {
                Name = x.Name,
                Code = x.Code,
                Color = concurrentColor.GetValueOrDefault(rand.Next(1, 49)),
                Amount = x.AmountPaid,
                Percentage = (x.AmountPaid / totalRevenueGenerated) * 100
            }).ToList();

        // Maps every column of the matching region rows onto Region by name.
        var regionQuery = @"SELECT * from Region where Region.LgaCode in @Codes";
        var regionQueryResult = (await connection.QueryAsync<Region>(regionQuery, new { Codes = codes }));

        // Emits one entry per region row, so an LGA with three regions appears three times, each
        // entry listing all of that LGA's regions. Each listed Region has its region code in Name
        // and holds the stations whose RegionCode matches.
        var regions = regionQueryResult
            .Select(x => new LgaRegionDto
            {
                Code = codes.FirstOrDefault(c => c == x.LgaCode),
                Region = regionQueryResult
                .Where(rqr => rqr.LgaCode == x.LgaCode).Select(r => new Region
                {
                    Name = r.Code,
                    Stations = stationQueryResult
                    .Where(sq => sq.RegionCode == r.Code)
                    .Select(s => new Station
                    {
                        Name = s.StationName,
                        Code = s.StationCode
                    }).ToList()
                }).ToList()
            }).ToList();

        // Emits one entry per distinct station, listing every station link of the same LGA. In
        // each listed Station, Name holds the link's region code, and the nested Stations hold
        // that region's name and code.
        var stations = stationQueryResult
                        .Select(x => new LgaRegionStationDto
                        {
                            Code = codes.FirstOrDefault(c => c == x.LgaCode),
                            Station = stationQueryResult
                                     .Where(ss => ss.LgaCode == x.LgaCode)
                                     .Select(s => new Station
                                     {
                                         Name = s.RegionCode,
                                         Stations = regionQueryResult
                                            .Where(rq => rq.Code == s.RegionCode)
                                            .Select(r => new Station
                                            {
                                                Name = r.Name,
                                                Code = r.Code
                                            }).ToList()
                                     }).ToList()
                        }).ToList();
        // Pairs each region with the stations linked to it; used below to find a region code per
        // LGA and region.
        var stationRegions = regionQueryResult.Join(stationQueryResult,
                    r => r.Code,
                    s => s.RegionCode,
                    (r, s) => new
                    {
                        r.Name,
                        r.Code,
                        r.LgaCode,
                        s.RegionCode,
                        s.StationCode,
                        s.StationName
                    }).ToList();


        // RevenueTrend reshapes the regional distribution. FilterName is the name of the first
        // region row whose LgaCode equals the entry's Code. FilterCode is the region code from the
        // first region-station pair matching both LGA and region code, or null when none matches.
        return new GeographicalInsightsTabDto
        {
            LgaRegionStation = stations,
            LgaRegions = regions,
            RegionalDistribution = result__,
            RevenueContributionPerLga = revenueContribution,
            RevenueTrend = result__.Select(x => new LocationRevenueSummary
            {
                Name = x.Name,
                Code = x.Code,
                Regions = x.Regions.Select(r => new Region
                {
                    Name = r.Name,
                    Code = r.Code,
                    Stations = r.Stations,
                    FilterName = regionQueryResult.Where(rqr => rqr.LgaCode == x.Code).FirstOrDefault()?.Name,
                    FilterCode = stationRegions.Where(sr => sr.LgaCode == x.Code && sr.RegionCode == r.Code)
                    .Select(sr => sr.Code).FirstOrDefault()
                }).ToList()
            }).ToList()
        };
    }

    #endregion

    #region Operational Efficiency

    /// <summary>
    /// Runs a delegate on the thread pool that returns an empty list, so TaxpayerSupport is empty
    /// for every set of arguments.
    /// </summary>
    public async Task<OperationalEfficiencyTabDto> GetOperationalEfficiencyAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken)
    {
        var taxpayerSupports = await Task.Run(() =>
        {
            return new List<TaxpayerSupportDto>();

        });

        return new OperationalEfficiencyTabDto
        {
            TaxpayerSupport = taxpayerSupports,
        };
    }

    #endregion

    #region Assessments and Monitoring
    /// <summary>
    /// Groups the assessments that match the filters by revenue type and, for those not fully paid,
    /// by agency.
    /// </summary>
    public async Task<AssessmentsMonitoringTabDto> GetAssessmentsMonitoringAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken)
    {
        // Dates and agency codes go on the assessment filter and locations on the taxpayer-archive
        // filter, the same split the collection filter uses.
        var assessmentFilter = new AssessmentFilter
        {
            StartDate = startDate,
            EndDate = endDate,
            AgencyCodes = agencyCodes,
        };

        var taxPayerFilter = new TaxPayerArchiveFilter
        {
            AgencyLocations = agencyLocations
        };

        // A single call returns the assessments for both filters; both groupings below read this
        // result.
        var assessments = await _assessmentService.AssessmentsAsync(taxPayerFilter, assessmentFilter);

        // Takes the revenue name from the first row of each revenue code, or 'Unknown' when it is
        // null, and counts null amounts and payments as 0. For example, three assessments of 100,
        // 200 and 300 with 250 paid give quantity 3, value 600 and payment 250.
        var assessmentsByRevenueType = assessments.GroupBy(x => x.RevenueCode)
            .Select(g => new AssessmentsByRevenueTypeDto
            {
                RevenueType = g.FirstOrDefault()?.RevenueName ?? "Unknown",
                QuantityRaised = g.Count(),
                ValueRaised = g.Sum(x => x.Amount ?? 0),
                PaymentMade = g.Sum(x => x.AmountPaid ?? 0)
            })
            .ToList();
        // An assessment counts as overdue when Amount minus AmountPaid is above zero, with nulls
        // read as 0, regardless of any due date. For example, 500 with 200 paid is included; 500
        // fully paid, or a null amount with any payment, is not.
        var overduePaymentsByAgencies = assessments
            .Where(x => (x.Amount ?? 0) - (x.AmountPaid ?? 0) > 0)
            .GroupBy(x => x.AgencyCode)
            .Select(g => new OverduePaymentsByAgenciesDto
            {
                Agency = g.FirstOrDefault()?.AgencyName ?? "Unknown",
                QuantityRaised = g.Count(),
                ValueRaised = g.Sum(x => x.Amount ?? 0),
                PaymentMade = g.Sum(x => x.AmountPaid ?? 0)
            })
            .ToList();

        return new AssessmentsMonitoringTabDto
        {
            AssessmentsByRevenueType = assessmentsByRevenueType,
            OverduePaymentsByAgencies = overduePaymentsByAgencies
        };
    }

    #endregion

    #region Certificates Monitoring

    /// <summary>
    /// Get all data required for certificates monitoring.
    /// - Certificate issued by type.
    /// - Certificate issued trends.
    /// - Certificate value raised.
    /// </summary>
    public async Task<CertificatesMonitoringTabDto> GetCertificatesMonitoringAsync(
        DateTime startDate, DateTime endDate, string?[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken)
    {
        // Disposed on return; the single query below uses it.
        using var connection = _revenueAndBudgetService.CreateConnection();

        // Reads assessments whose BillTypeName is 'WHT' and that were created in the date range,
        // mapping them onto B2. The agency test has no count guard, so an empty agency array
        // returns no rows. The location array is not used.
        var certificates = await connection.QueryAsync<B2>(@"
            SELECT  
                a.AssessmentGeneratedId,
                a.TotalAmount,
                a.CreatedAt,
                r.Name as RevenueName,
                r.Code as RevenueCode,
                a.CurrencyCode,
                a.PayerType,
                ag.Code as AgencyCode,
                ag.Name as AgencyName
            FROM Assessments a
            JOIN Revenue as r on r.Code = a.RevenueCode
            JOIN Agency as ag on ag.Code = a.AgencyCode
            WHERE a.BillTypeName = 'WHT'
                AND a.CreatedAt BETWEEN @StartDate AND @EndDate
                AND a.AgencyCode IN @AgencyCodes",
        new
        {
            StartDate = startDate,
            EndDate = endDate,
            AgencyCodes = agencyCodes
        });

        // Counts and totals per revenue code, treating a null TotalAmount as 0 and taking the name
        // from the group's first row.
        var certificatesByRevenueType = certificates
            .GroupBy(x => x.RevenueCode)
            .Select(g => new CertificatesByRevenueTypeDto
            {
                RevenueType = g.FirstOrDefault()?.RevenueName ?? "Unknown",
                QuantityIssued = g.Count(),
                ValueRaised = g.Sum(x => x.TotalAmount ?? 0)
            })
            .ToList();

        // The quarter is (month - 1) / 3 + 1 in integer division, so months 1 to 3 give Q1 and
        // month 11 gives (11 - 1) / 3 + 1 = 4. The year-first label sorts in time order as a
        // string, and ties are ordered by revenue name.
        var trendQuarterly = certificates
            .GroupBy(x => new
            {
                Quarter = $"{x.CreatedAt.Year}-Q{(x.CreatedAt.Month - 1) / 3 + 1}",
                x.RevenueName,
                x.RevenueCode
            })
            .Select(g => new CertificatesTrendQuarterlyDto
            {
                Quarter = g.Key.Quarter,
                RevenueType = g.Key.RevenueName,
                Quantity = g.Count()
            })
            .OrderBy(x => x.Quarter)
            .ThenBy(x => x.RevenueType)
            .ToList();

        // Totals certificate value per agency code, counting null amounts as 0.
        var valueIssuedPerAgency = certificates
            .GroupBy(x => x.AgencyCode)
            .Select(g => new CertificatesValueIssuedPerAgencyDto
            {
                AgencyCode = g.Key,
                Agency = g.FirstOrDefault()?.AgencyName ?? "Unknown",
                ValueIssued = g.Sum(t => t.TotalAmount ?? 0)
            })
            .ToList();

        return new CertificatesMonitoringTabDto
        {
            CertificatesTrendQuarterly = trendQuarterly,
            CertificatesIssuedByType = certificatesByRevenueType,
            CertificatesValueIssuedPerAgency = valueIssuedPerAgency
        };
    }

    #endregion

    #region Other MDA's Analytics

    /// <summary>
    /// Builds the other-agency analytics from several remittance and budget queries on one
    /// connection. Only the actual and expected per-agency queries use the date range. The rest
    /// follow the database server's calendar or cover every year, and the location array is not
    /// used.
    /// </summary>
    public async Task<OtherMDAsAnalyticsTabDto> GetOtherMDAsAnalyticsAsync(DateTime startDate, DateTime endDate,
        string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken)
    {
        // Disposed on return; every query below runs on it.
        using var connection = _revenueAndBudgetService.CreateConnection();

        // Monthly totals per agency for the server's current tax year, excluding deleted rows;
        // these feed the average comparison chart.
        var paymentsGroupedByMonth = (await connection.QueryAsync<MdaRevenueGeneratedDto>(@"
        SELECT
            COALESCE(r.AgencyCode, 'All Agencies') AS AgencyCode,
            COALESCE(r.AgencyName, 'All Agencies') AS AgencyName,
            r.TaxMonth Month,
            SUM(r.AmountPaid) AS TotalAmountPaid
        FROM Remittances r
        WHERE r.TaxYear = Year(CURRENT_TIMESTAMP)
            AND (@AgencyCodeCount = 0 OR r.AgencyCode IN @AgencyCodes)
            AND r.DeleteStatus = 0
        GROUP BY r.AgencyCode, r.AgencyName, r.TaxMonth",
        new { AgencyCodes = agencyCodes, AgencyCodeCount = agencyCodes?.Length ?? 0 })).ToList();

        // Totals per agency and tax year across all years; these drive the trend analysis and
        // historical performance lists.
        var paymentsGroupedByYear = (await connection.QueryAsync<RevenueTrendDto>(@"
        SELECT
            COALESCE(p.AgencyCode, 'All Agencies') AS AgencyCode,
            COALESCE(p.AgencyName, 'All Agencies') AS AgencyName,
            p.TaxYear,
            SUM(p.AmountPaid) AS RevenueCollected
        FROM Remittances p
        WHERE (@AgencyCodeCount = 0 OR p.AgencyCode IN @AgencyCodes)
            AND p.DeleteStatus = 0
        GROUP BY p.AgencyCode, p.AgencyName, p.TaxYear",
        new
        {
            AgencyCodes = agencyCodes,
            AgencyCodeCount = agencyCodes?.Length ?? 0,
        })).ToList();


        // Reads last year's months up to the current month and this year's months from the current
        // month on, grouped by agency and month only. With current month 5, last year's months 1
        // to 5 and this year's 5 to 12 are read, and month 5 of both years lands in one row.
        var revenueByYear = (await connection.QueryAsync<RevenueByYearDto>(@"
                SELECT
                    COALESCE(r.AgencyCode, 'All Agencies') AS AgencyCode,
                    COALESCE(r.AgencyName, 'All Agencies') AS AgencyName,
                    r.TaxMonth Month,
                    SUM(r.AmountPaid) AS Amount
                FROM Remittances r
                WHERE (
                    (r.TaxYear = Year(CURRENT_TIMESTAMP)
                        AND TaxMonth >= Month(CURRENT_TIMESTAMP))
                    OR (r.TaxYear = Year(CURRENT_TIMESTAMP) - 1
                        AND TaxMonth <= Month(CURRENT_TIMESTAMP)))
                AND (@AgencyCodeCount = 0 OR r.AgencyCode IN @AgencyCodes)
                AND r.DeleteStatus = 0
            GROUP BY r.AgencyCode, r.AgencyName, r.TaxMonth",
                new { AgencyCodes = agencyCodes, AgencyCodeCount = agencyCodes?.Length ?? 0 })).ToList();

        // Covers a rolling twelve months: this year's months up to the current one and last year's
        // months after it. With current month 5, that is last year's months 6 to 12 plus this
        // year's 1 to 5, one row per year and month across all selected agencies.
        var result2 = (await connection.QueryAsync<MdaRevenueGroupedByYearDto>(@"
        SELECT
            r.TaxYear,
            r.TaxMonth as MonthName,
            SUM(r.AmountPaid) as Amount
        FROM Remittances r
        WHERE (r.TaxYear = Year(CURRENT_TIMESTAMP) OR r.TaxYear = Year(CURRENT_TIMESTAMP) - 1) 
            AND ((r.TaxYear = Year(CURRENT_TIMESTAMP) AND r.TaxMonth <= Month(CURRENT_TIMESTAMP)) 
            OR (r.TaxYear = Year(CURRENT_TIMESTAMP) - 1 AND r.TaxMonth > Month(CURRENT_TIMESTAMP)))
            AND (@AgencyCodeCount = 0 OR r.AgencyCode IN @AgencyCodes)
            AND r.DeleteStatus = 0
        GROUP BY r.TaxYear, r.TaxMonth",
        new { AgencyCodes = agencyCodes, AgencyCodeCount = agencyCodes?.Length ?? 0 })).ToList();

        // Totals per agency, year and month with transaction counts over all years, grouped in
        // memory by agency code. Used for growth, total transactions and the last-year comparison.
        var result3 = (await connection.QueryAsync<RevenueTrendDto>(@"
            SELECT
                p.AgencyCode,
                p.AgencyName,
                p.TaxYear,
                p.TaxMonth,
            SUM(p.AmountPaid) as RevenueCollected,
            COUNT(p.Id) as NumberOfTransactions
            FROM Remittances as p
            WHERE p.DeleteStatus = 0
            and (@AgencyCodeCount = 0 OR p.AgencyCode IN @AgencyCodes)
            GROUP BY p.TaxYear, p.TaxMonth, p.AgencyCode, p.AgencyName",
        new { AgencyCodes = agencyCodes, AgencyCodeCount = agencyCodes?.Length ?? 0 })).GroupBy(x => x.AgencyCode).ToList();

        // Actual revenue per agency in the date range. ROLLUP adds a row per code with a null name
        // and a grand-total row with a null code; COALESCE names both 'All Agencies'. Descending
        // order puts the grand total first. This list is returned as AverageCollectionEfficiency.
        var actualRevenuePerMda = (await connection.QueryAsync<RevenueGeneratedViewDTOs>(@"
        SELECT
            p.AgencyCode Code,
            coalesce(p.AgencyName, 'All Agencies') AS Name,
            coalesce(SUM(p.AmountPaid), 0) AmountPaid
        FROM Remittances p
        WHERE p.AmountPaid is not null
        And ( p.CreatedAt Between @StartDate and @EndDate ) 
        AND (@AgencyCodeCount = 0 OR p.AgencyCode IN @AgencyCodes)
        AND p.DeleteStatus = 0
        GROUP BY ROLLUP(p.AgencyCode, p.AgencyName)
        ORDER BY AmountPaid Desc",
                new
                {
                    StartDate = startDate,
                    EndDate = endDate,
                    AgencyCodes = agencyCodes,
                    AgencyCodeCount = agencyCodes?.Length ?? 0
                })).ToList();

        // Projected revenue per agency from AgencyRevenue rows created in the range with a
        // positive projection. The LEFT JOIN keeps rows without an Agency match under a null code
        // and name. ROLLUP adds subtotal and grand-total rows whose code or name stays null, since
        // no COALESCE applies to them.
        var expectedRevenuePerMda = (await connection.QueryAsync<RevenueGeneratedViewDTOs>(@"
            SELECT
                t.Code Code, 
                t.Name Name,
                COALESCE(SUM(p.ProjectedRevenue), 0) AmountPaid
                FROM AgencyRevenue AS p
                LEFT JOIN Agency AS t ON t.Code = p.AgencyCode
                WHERE p.DeleteStatus = 0
                AND CreatedAt BETWEEN @StartDate AND @EndDate
                AND ProjectedRevenue > 0
                AND (@AgencyCodeCount = 0 OR p.AgencyCode IN @AgencyCodes)
                GROUP BY ROLLUP(t.Code, t.Name)
                ORDER BY AmountPaid DESC",
                            new
                            {
                                StartDate = startDate,
                                EndDate = endDate,
                                AgencyCodes = agencyCodes,
                                AgencyCodeCount = agencyCodes?.Length ?? 0
                            })).ToList();

        var list = new List<decimal>();

        result3.ForEach(x =>
        {
            // Flattens the per-agency groups into one list of amounts; growth is computed only when
            // it is not empty.
            foreach (var v in x)
            {
                list.Add(v.RevenueCollected);
            }
        });

        // Stays 0 when result3 holds no rows.
        var revenueGrowth = new decimal();
        var revenueLength = list.Count;
        if (revenueLength > 0)
        {
            // Growth of the latest tax year's total over the year before, or 0 with a single year.
            var yearlyTotals = result3.SelectMany(x => x).GroupBy(x => x.TaxYear).OrderBy(g => g.Key)
                .Select(g => g.Sum(v => v.RevenueCollected)).ToList();
            // Compares the last two years in ascending order: totals of 1,000 then 1,250 give
            // 25.00, while a zero earlier total gives 0 through CalculateGrowth.
            revenueGrowth = yearlyTotals.Count > 1
                ? CalculateGrowth(yearlyTotals[^2], yearlyTotals[^1])
                : decimal.Zero;
        }


        // Counts transactions across every agency and year in result3, not only those in the date
        // range.
        var totalTransaction = result3.SelectMany(x => x).Sum(x => x.NumberOfTransactions);

        // For each agency, counts the revenue lines with a positive projection and totals their
        // projections. Agencies without an Agency row drop out of the inner join.
        var taxTypeDistributed = (await connection.QueryAsync<TaxTypeDistributedDto>(@"
            SELECT AgencyRevenue.AgencyCode Code,
            Agency.Name Name,
            COUNT(RevenueCode) RevenuesAvailable,
            SUM(ProjectedRevenue) ProjectedRevenue
            From AgencyRevenue
            Inner Join Agency On Agency.Code = AgencyRevenue.AgencyCode
            WHERE AgencyRevenue.DeleteStatus = 0
            And ProjectedRevenue > 0
            And AgencyRevenue.DeleteStatus = 0
            AND (@AgencyCodeCount = 0 OR AgencyRevenue.AgencyCode IN @AgencyCodes)
            GROUP BY AgencyRevenue.AgencyCode, Agency.Name",
            new { AgencyCodes = agencyCodes, AgencyCodeCount = agencyCodes?.Length ?? 0 })).Select(x => new TaxTypeDistributed
        {
            Name = x.Name,
            Code = x.Code,
            RevenuesAvailable = x.RevenuesAvailable,
            ProjectedRevenue = x.ProjectedRevenue
        }).ToList();

        // Left-joins the yearly agency totals to the tax-type list by agency code and groups by
        // agency name. ExpectedRevenue for every year is the first expected-revenue row with the
        // same code. It is therefore the same range-bound figure for each year, and 0 when no row
        // matches.
        var result___ = (from r in paymentsGroupedByYear
                         join rr in taxTypeDistributed on r.AgencyCode equals rr.Code into rg
                         from rrg in rg.DefaultIfEmpty()
                         where r.AgencyCode is not null
                         select new
                         {
                             r.AgencyCode,
                             r.AgencyName,
                             r.TaxYear,
                             r.RevenueCollected,
                             r.NumberOfTransactions,
                             rrg?.Code,
                             rrg?.RevenuesAvailable
                         })
            .GroupBy(x => x.AgencyName)
            .Select(g => new
            {
                Agency = g.Key,
                RevenueAvailablePerYear = g.Select(ef => new RevenueTypeAvailablePerMda
                {
                    Name = ef.TaxYear.ToString(),
                    Code = ef.Code
                }),
                RevenueCollectedPerYear = g.Select(ef => new RevenueCollectedPerYear
                {
                    Name = ef.TaxYear.ToString(),
                    ActualRevenue = ef.RevenueCollected,
                    ExpectedRevenue = expectedRevenuePerMda
                        .Where(t => t.Code == ef.AgencyCode)
                        .Select(t => t.AmountPaid)
                        .FirstOrDefault()
                })
            }).ToList();

        var concurrentColor = new ConcurrentDictionary<int, string>();
        Random rand = new();
        for (int i = 1; i < 50; i++)
        {
            concurrentColor.TryAdd(i, "#" + rand.Next(0x1000000).ToString("X6"));
        }

        // Produces one entry per agency and year, each with a random colour from the palette.
        var agenciesTotalRevenueHistoricalPerformance = (from t in result___
                                                         from x in t.RevenueCollectedPerYear
                                                         where x.Name is not null
                                                         select new AgenciesTotalRevenueHistoricalPerformance
                                                         {
                                                             Name = t.Agency,
                                                             ActualRevenue = x.ActualRevenue,
                                                             ExpectedRevenue = x.ExpectedRevenue,
                                                             Color = concurrentColor.GetValueOrDefault(rand.Next(1, 49))
                                                         }).ToList();

        // Pairs expected and actual rows by code. Join skips null keys, so the grand-total rows
        // never pair. Groups by the expected row's name and keeps the first pair of each group.
        var result4 = (from r in expectedRevenuePerMda
                       join rr in actualRevenuePerMda on r.Code equals rr.Code
                       select new
                       {
                           r.Code,
                           r.Name,
                           ExpectedRevenue = r.AmountPaid,
                           ActualRevenue = rr.AmountPaid
                       }
            )
            .GroupBy(x => x.Name)
            .Select(g => new ExpectedRevenueVsActualRevenue
            {
                Name = g.Key,
                Code = g.Select(a => a.Code).FirstOrDefault(),
                ExpectedRevenue = g.Select(a => a.ExpectedRevenue).FirstOrDefault(),
                ActualRevenue = g.Select(a => a.ActualRevenue).FirstOrDefault(),
                Color = concurrentColor.GetValueOrDefault(rand.Next(1, 49))
            }).ToList();

        // Keeps agencies present in the expected, tax-type and actual lists that have a positive
        // expectation. Performance is actual as a percentage of expected, so 450 against 600 gives
        // 75.00.
        var revenueVsBudget2 = (from a in expectedRevenuePerMda
                                join b in taxTypeDistributed on a.Code equals b.Code
                                join c in actualRevenuePerMda on b.Code equals c.Code
                                where a.AmountPaid > 0
                                select new
                                {
                                    b.Name,
                                    b.Code,
                                    ExpectedRevenue = a.AmountPaid,
                                    ActualRevenue = c.AmountPaid,
                                    Performance =
                                        CalculatePercentage(c.AmountPaid, a.AmountPaid)
                                }).ToList();


        // Sums every expected row, the ROLLUP rows included. Contribution below divides each
        // agency's expectation by this sum and is 0 when the sum is 0.
        var totalBudget = expectedRevenuePerMda.Sum(x => x.AmountPaid);
        var DistributionOfExpectedRevenueAcrossAgenciesQ1Q2 = revenueVsBudget2
            .GroupBy(x => x.Name)
            .Select(g => new DistributionOfExpectedRevenueAcrossAgencies
            {
                Name = g.Key,
                Code = g.Select(x => x.Code).FirstOrDefault(),
                ExpectedRevenue = g.Select(x => x.ExpectedRevenue).FirstOrDefault(),
                ActualRevenue = g.Select(x => x.ActualRevenue).FirstOrDefault(),
                Performance = g.Select(x => x.Performance).FirstOrDefault(),
                Contribution = totalBudget == default ? 0 :
                 CalculatePercentage(g.Select(x => x.ExpectedRevenue).FirstOrDefault(), totalBudget),
                Color = concurrentColor.GetValueOrDefault(rand.Next(1, 49))
            }).ToList();

        // Pairs each windowed month with the same agency and month of the previous calendar year
        // in result3, using DateTime.Now, the server's local clock. Months with no match drop out.
        // The query is deferred, so it re-runs each time it is enumerated, including inside the
        // loop below.
        var result5 = from r in revenueByYear
                      join rr in result3.SelectMany(x => x) on
                        new { r.AgencyCode, r.Month, Year = DateTime.Now.Year - 1 } equals
                        new { rr.AgencyCode, Month = rr.TaxMonth, Year = rr.TaxYear }
                      select new
                      {
                          AmountRaisedThisQuarter = r.Amount,
                          AmountRaisedLastQuarter = rr.RevenueCollected,
                          r.AgencyName,
                          r.AgencyCode,
                          r.Month,

                      };

        // Holds month numbers 1 to 12, checked against result5 below.
        var quarters = new List<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };

        var mergedMonths = new List<RevenueByYearDto>();

        // When result2 has rows, each month 1–12 absent from result5 adds one zero row.
        foreach (var x in result2)
        {
            foreach (var q in quarters)
            {
                // The search over result5 re-runs the deferred join for every month of every
                // result2 row.
                if (!result5.Any(xx => xx.Month == q) && !mergedMonths.Any(m => m.Month == q))
                {
                    mergedMonths.Add(new RevenueByYearDto
                    {
                        Month = q,
                        Amount = 0,
                        LastYear = 0,
                        AgencyName = "All Agencies",
                        AgencyCode = null
                    });
                }
            }
        }

        // Builds the zero rows for missing months, with each month number turned into a label by
        // ToMonthName.
        var chartData = mergedMonths.Select(x => new RevenueVsBudgetLQSummaryData
        {
            Agency = x.AgencyName,
            AmountRaisedThisQuarter = x.Amount,
            AmountRaisedLastQuarter = x.LastYear,
            Quarter = x.Month.ToMonthName()
        }).ToList();

        var chartData2 = result5.Select(x => new RevenueVsBudgetLQSummaryData
        {
            Agency = x.AgencyName,
            AmountRaisedThisQuarter = x.AmountRaisedThisQuarter,
            AmountRaisedLastQuarter = x.AmountRaisedLastQuarter,
            Quarter = x.Month.ToMonthName()
        }).ToList();

        // Matched months come first, followed by the zero-filled ones.
        chartData2.AddRange(chartData);

        // TrendAnalysis repeats the per-name lookup over paymentsGroupedByYear, taking the first
        // code seen for each name. AverageAmountRaisedThisQuarter averages the window rows and is
        // 0 when there are none.
        var analytics = new OtherMDAsAnalyticsTabDto()
        {
            TrendAnalysis = paymentsGroupedByYear.GroupBy(x => x.AgencyName)
            .Select(x => new TrendAnalysis
            {
                Name = x.Key,
                Code = paymentsGroupedByYear.Where(y => y.AgencyName == x.Key).Select(y => y.AgencyCode).FirstOrDefault(),
                RevenueHistory = paymentsGroupedByYear.Where(y => y.AgencyName == x.Key)
                    .Select(y => new RevenueCollectedPerYear
                    {
                        Name = y.TaxYear.ToString(),
                        ActualRevenue = y.RevenueCollected,
                        ExpectedRevenue = expectedRevenuePerMda
                            .Where(t => t.Code == y.AgencyCode)
                            .Select(t => t.AmountPaid)
                            .FirstOrDefault()
                    })
                    .ToList()
            }).ToList(),

            AverageCollectionEfficiency = actualRevenuePerMda,
            CollectionEfficiencyAllAgencyTrends = result2
                    .Select(x => new CollectionEfficiencyAllAgencyTrend
                    {
                        Name = x.TaxYear + " " + x.MonthName.ToMonthName(),
                        Amount = x.Amount,
                    })
                    .ToList(),
            RevenueGrowth = revenueGrowth,
            AverageComparisonChartData = AverageComparisonChartDataCalculation(paymentsGroupedByMonth),
            RevenueVsBudgetLQSummary = new RevenueVsBudgetLQSummary
            {
                AverageAmountRaisedThisQuarter = revenueByYear.Count == 0 ? 0 : revenueByYear.Average(x => x.Amount),
                ChartData = chartData2
            },
            AgenciesTotalRevenueHistoricalPerformance = agenciesTotalRevenueHistoricalPerformance,
            TotalTransaction = totalTransaction,
            ExpectedRevenueVsActualRevenue = result4,
            DistributionOfExpectedRevenueAcrossAgencies = DistributionOfExpectedRevenueAcrossAgenciesQ1Q2,
            TaxTypeDistributed = taxTypeDistributed
        };

        return analytics;
    }

    #endregion

    #region Budget Performance

    /// <summary>
    /// Get all data required for Budget Performance
    /// </summary>
    public async Task<BudgetPerformanceDto> GetBudgetPerformanceAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations)
    {
        // Compares per-agency actual revenue with projected revenue; the location array is not
        // passed here. Performance is 0 when the projection is zero or less, and 300 against 400
        // gives 75.00.
        var revenueBudgetDetails = await _revenueBudgetService.GetBudgetDetailsByAgencyAsync(startDate, endDate, agencyCodes);

        var revenueVsBudgetAgencies = revenueBudgetDetails
            .Select(x => new RevenueVsBudgetAgenciesDto
            {
                Agency = x.AgencyName,
                Revenue = x.ActualRevenue,
                Budget = x.ProjectedRevenue,
                Performance = CalculatePercentage(x.ActualRevenue, x.ProjectedRevenue)
            })
            .ToList();

        // The per-revenue-type call also receives the location filter, and its performance follows
        // the same percentage rule per revenue type.
        var revenueVsBudgetTypes = (await _revenueBudgetService.GetRevenueDetailsByRevenueAsync(startDate, endDate, agencyCodes, agencyLocations))
            .Select(x => new RevenueVsBudgetTypeDto
            {
                RevenueType = x.Revenue,
                Revenue = x.ActualRevenue,
                Budget = x.BudgetedAmount,
                Performance = CalculatePercentage(x.ActualRevenue, x.BudgetedAmount)
            })
            .ToList();

        return new BudgetPerformanceDto
        {
            RevenueVsBudgetAgencies = revenueVsBudgetAgencies,
            RevenueVsBudgetTypes = revenueVsBudgetTypes
        };
    }
    #endregion
}
