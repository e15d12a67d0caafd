/*
 * Computes revenue dashboard figures: an overall summary, per-agency performance rows, per-agency
 * assessment and collection series, an assessment efficiency chart, and an outstanding balance
 * chart. Each public method asks the assessment, collection report or revenue budget repository
 * for a queryable filtered by the given agency codes and, except for the budget, by the date
 * range. Every filter also excludes the agency code read from settings at construction. Grouping
 * and sums are built on the queryables. Results are then materialized with ToList or ToDictionary
 * before in-memory joins, label lookups or DTO mapping.
 */
using MIS.Application.MDAAnalytics;
using MIS.Application.MDAAnalytics.DTOs;
using MIS.Domain.Assessments.Assessment;
using MIS.Domain.Assessments.Assessment.DTOs;
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.TaxOffice.DTO;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;
using MIS.Infrastructure.Helpers;
using Microsoft.Extensions.Options;
using Microsoft.EntityFrameworkCore;

namespace MIS.Infrastructure.Services;

public class RevenuePerformanceService : IRevenuePerformanceService
{
    private readonly IAssessmentRepository _assessmentRepo;
    private readonly ICollectionReportRepository _collectionReportRepo;
    private readonly IRevenueBudgetRepository _revenueBudgetRepo;
    private readonly IOptions<AppSettings> _appSettings;
    private readonly ICollectionAgencyRepository _collectionAgencyRepository;
    /// <summary>
    /// Filled from AppSettings.BIRCode in the constructor and placed in NotAgencyCodes of all eight
    /// filters below, so that agency's rows never reach any figure.
    /// </summary>
    private string birCode = "";
    private readonly ITaxpayerPayerRegArchiveRepository _taxpayerRegArchiveRepo;

    public RevenuePerformanceService(ICollectionAgencyRepository collectionAgencyRepository, IOptions<AppSettings> appSettings, 
        IAssessmentRepository assessmentRepo, ICollectionReportRepository collectionReportRepo, IRevenueBudgetRepository revenueBudgetRepo, ITaxpayerPayerRegArchiveRepository taxpayerRegArchiveRepo)
    {
        _assessmentRepo = assessmentRepo;
        _collectionReportRepo = collectionReportRepo;
        _revenueBudgetRepo = revenueBudgetRepo;
        _taxpayerRegArchiveRepo = taxpayerRegArchiveRepo;
        _appSettings = appSettings;
        _collectionAgencyRepository = collectionAgencyRepository;
        // The code is read once here, so every call on this instance uses the same excluded
        // agency.
        birCode = _appSettings.Value.BIRCode;
    }

    /// <summary>
    /// Counts distinct payers, sums collection amounts for the date range, and sums projected
    /// budget revenue for the selected agencies.
    /// </summary>
    public async Task<RevenuePerformanceSummaryDto> GetSummaryAsync(DateTime startDate, DateTime endDate, string[]? agencyCodes, string[]? agencyLocations)
    {
        var filter = new CollectionFilter
        {
            AgencyCodes = agencyCodes,
            NotAgencyCodes = new[] { birCode},
            StartDate = startDate,
            EndDate = endDate
        };
        // queryable collection data
        var queryableCollection = await _collectionReportRepo.GetCollectionReportsIQueriableAsync(filter);

        // budget
        var queryableBudget = await _revenueBudgetRepo.GetFiltrableAllQAsync(new BudgetFilter
        {
            AgencyCodes = agencyCodes,
            NotAgencyCodes = new[] { birCode },
        });

        // The budget filter has agency codes but no dates, so this total covers every budget row
        // for those agencies, whatever the period.
        var totalBudgets = await queryableBudget.SumAsync(x => x.ProjectedRevenue);

        // Grouping on the constant 1 puts all rows into one group, so both sums come from a single
        // query. With no matching rows there is no group, FirstOrDefault yields null, and
        // TotalCollections falls back to 0.
        var assessmentCollectionGroup = queryableCollection.GroupBy(x => 1);

        // select summary
        var selectSummary = assessmentCollectionGroup.Select(x => new {
            totalCollectionAmount = x.Sum(x => x.Amount),
            totalCollectedAmount = x.Sum(av => av.Amount - (av.PaymentBalance == null ? 0 : (decimal)av.PaymentBalance)),
        }).FirstOrDefault();

        // This runs as a separate query. For example, rows with UTINs A, A and B plus one null
        // UTIN give a count of 2.
        var taxpayerRegistrationCount = queryableCollection.Where(c => c.PayerUtin != null).Select(t => t.PayerUtin).Distinct().Count();

        return new RevenuePerformanceSummaryDto
        {
            TotalTaxPayers = taxpayerRegistrationCount,
            TotalCollections = selectSummary?.totalCollectionAmount ?? 0,
            TotalBudgets = totalBudgets
        };
    }

    public async Task<IQueryable<AgencyPerformanceDto>> GetAgencyPerformanceAsync(DateTime startDate, DateTime endDate, string[]? agencyCodes, string[]? agencyLocations)
    {
        // queryable assessment data
        var queryableAssessment = await _assessmentRepo.GetFiterableAllAsync(new AssessmentFilter
        {
            AgencyCodes = agencyCodes,
            StartDate = startDate,
            EndDate = endDate,
            NotAgencyCodes = new[] { birCode }
        });


        // queryable collection data
        var queryableCollection = await _collectionReportRepo.GetCollectionReportsIQueriableAsync(new CollectionFilter
        {
            AgencyCodes = agencyCodes,
            StartDate = startDate,
            EndDate = endDate,
            NotAgencyCodes = new[] { birCode }
        });


        // One row per agency code. TaxPayerRegistrationCount counts rows with a UTIN, not distinct
        // payers, so two rows with the same UTIN count 2. CollectedAmount subtracts the open
        // balance: Amount 100 with PaymentBalance 30 adds 70, and a null balance counts as 0.
        var assessmentGroup = from taxpayer in queryableCollection.GroupBy(x => new { x.AgencyCode })

                              select new
                              {
                                  // A group from GroupBy always has at least one row, so
                                  // FirstOrDefault here finds a row; the name is taken from that
                                  // row.
                                  AgencyName = taxpayer.FirstOrDefault()!.AgencyName,
                                  AgencyCode = taxpayer.Key.AgencyCode,
                                  TaxPayerRegistrationCount = taxpayer.Count(c => c.PayerUtin != null),
                                  CollectionAmount = taxpayer.Sum(x => x.Amount),
                                  CollectedAmount = taxpayer.Sum(av => av.Amount - (decimal)(av.PaymentBalance == null ? 0 : av.PaymentBalance)),

                              };


        var assessmentGrp = queryableAssessment.GroupBy(a => new { a.AgencyCode });

        // The completion rate averages per-assessment percentages, so each assessment weighs the
        // same whatever its size. For example, 50 paid of 100 (50%) and 1000 paid of 1000 (100%)
        // average to 75. An assessment with a zero total adds 0% and still counts in the average.
        var selectObject = from a in assessmentGrp
                           select new
                           {
                               AgencyCode = a.Key.AgencyCode,
                               AssesmentAmount = a.Sum(x => x.TotalAmount),
                               AssessmentCompletionRate = a.Average(av => av.TotalAmount == 0 ? 0 : (av.AmountPaid * 100) / av.TotalAmount)
                           };

        // Both groupings are materialized so the join below runs in memory rather than as a
        // combined database query.
        var assessmentGroups = selectObject.ToList();

        var performanceData = assessmentGroup.ToList();

        // This is a left join driven by collections. Agencies with collections but no assessments
        // get 0 for both assessment figures, and agencies with only assessments are left out.
        // Assessment codes are unique after grouping, so each agency yields one row.
        var resultAssessmentGroup = from taxpayer in performanceData
                                    join assessment in assessmentGroups on taxpayer.AgencyCode equals assessment.AgencyCode into assessmentJoin
                                    from assessment in assessmentJoin.DefaultIfEmpty()
                                    select new AgencyPerformanceDto
                                    {
                                        AgencyCode = taxpayer.AgencyCode,
                                        AgencyName = taxpayer.AgencyName,
                                        TaxPayerRegistration = taxpayer.TaxPayerRegistrationCount,
                                        Assessment = assessment?.AssesmentAmount ?? 0,
                                        Collection = taxpayer.CollectionAmount,
                                        CollectedAmount = taxpayer.CollectedAmount,
                                        AssessmentCompletionRate = assessment?.AssessmentCompletionRate ?? 0
                                    };

        // The rows are already in memory, so any query operators a caller adds run in memory, not
        // in the database.
        return resultAssessmentGroup.AsQueryable();
    }

    /// <summary>
    /// Builds two label/value series for comparing assessed and collected amounts by agency name.
    /// </summary>
    public async Task<MonthlyMDAAssessmentsCollectionCompare> GetMDAAssessmentsCollectionsAsync(DateTime startDate, DateTime endDate, string[]? agencyCodes, string[]? agencyLocations)
    {
        // queryable assessment data
        var queryableAssessment = await _assessmentRepo.GetFiterableAllAsync(new AssessmentFilter
        {
            AgencyCodes = agencyCodes,
            StartDate = startDate,
            EndDate = endDate,
            NotAgencyCodes = new[] { birCode },
        });


        // queryable collection data
        var queryableCollection = await _collectionReportRepo.GetCollectionReportsIQueriableAsync(new CollectionFilter
        {
            AgencyCodes = agencyCodes,
            StartDate = startDate,
            EndDate = endDate,
            NotAgencyCodes = new[] { birCode }
        });

        var allAgencies = await _collectionAgencyRepository.GetAllAsync();

        // ToDictionary throws if two agencies share an AgencyCode.
        var allAgenciesDictionary = allAgencies.ToDictionary(k=>k.AgencyCode, v=>v.AgencyName);

        // A null agency code is replaced by "~" so the dictionary key is never null. A null
        // assessment amount adds 0.
        var assessments = queryableAssessment.GroupBy(g => g.AgencyCode ?? "~")
                           .Select(g => new { AgencyCode = g.Key, Amount = g.Sum(x => (x.Amount ?? (decimal)0)) })
                           .ToDictionary(a => a.AgencyCode, b => b.Amount);

        var collections = queryableCollection.GroupBy(g => g.AgencyCode ?? "~")
                            .Select(g => new { AgencyCode = g.Key, Amount = g.Sum(x => (decimal)x.Amount) })
                            .ToDictionary(a => a.AgencyCode, b => b.Amount);


        // all agencies compare with assessments based on existing assessment
        var assessmentsComparison = assessments
        .Select(a => new ChartEntry
        {
            Label = allAgenciesDictionary.TryGetValue(a.Key, out var agencyEntry) ? agencyEntry : "Unknown Agency",
            Value = a.Value
        }).OrderBy(x=>x.Label).ToList();


        // all agencies compare with collections based on existing collections
        var collectionsComparison = collections
            .Select(a => new ChartEntry
            {
                Label = allAgenciesDictionary.TryGetValue(a.Key, out var agencyEntry) ? agencyEntry : "Unknown Agency",
                Value = a.Value
            }).OrderBy(x => x.Label).ToList();


        return new MonthlyMDAAssessmentsCollectionCompare
        {
            Assessments = assessmentsComparison, 
            Collections = collectionsComparison
        };
    }

    /// <summary>
    /// Produces one efficiency percentage per assessed agency for the date range.
    /// </summary>
    public async Task<ChartDataDto> GetAssessmentEfficiencyChartAsync(DateTime startDate, DateTime endDate, string[]? agencyCodes, string[]? agencyLocations)
    {
        var queryableAssessment = await _assessmentRepo.GetFiterableAllAsync(new AssessmentFilter
        {
            AgencyCodes = agencyCodes,
            StartDate= startDate,
            EndDate= endDate,
            NotAgencyCodes = new[] { birCode }
        });
        
        var queryGrouped = queryableAssessment.GroupBy(a => a.AgencyCode);

        // Unlike the average in GetAgencyPerformanceAsync, this is a ratio of sums. The same
        // example gives 1050 × 100 / 1100 ≈ 95.45. A zero total gives 0. The second Select runs in
        // memory after ToList, where a null name becomes "Unknown" and a null efficiency becomes
        // zero.
        var chart = queryGrouped.Select(g => new
        {
            AgencyName = g.FirstOrDefault()!.AgencyName,
            // Calculate efficiency (payments / assessments * 100)
            Efficiency = g.Sum(x => x.TotalAmount) == 0 ? 0 : (g.Sum(x => x.AmountPaid) * 100) / g.Sum(x => x.TotalAmount)
        }).ToList().Select(e => new ChartEntry
        {
            Label = e.AgencyName ?? "Unknown",
            Value = e.Efficiency ?? decimal.Zero
        }).ToList();


        var result = new ChartDataDto
        {
            Entries = chart
        };

        return result;
    }

    public async Task<ChartDataDto> GetOutstandingPaymentsChartAsync(DateTime startDate, DateTime endDate, string[]? agencyCodes, string[]? agencyLocations)
    {
        var filter = new CollectionFilter
        {
            AgencyCodes = agencyCodes,
            StartDate = startDate,
            EndDate = endDate,
            NotAgencyCodes = new[] { birCode }
        };

        // queryable collection data
        var queryableCollection = await _collectionReportRepo.GetCollectionReportsIQueriableAsync(filter);

        var queryGrouped = queryableCollection.GroupBy(a => a.AgencyCode);

        // Sums the open PaymentBalance per agency over the collection rows in the date range,
        // taking the name from the group's first row.
        var agencyBalances = from g  in queryGrouped
                        select new
                        {
                            AgencyName = g.FirstOrDefault()!.AgencyName,
                            PaymentBalance = g.Sum(a=>a.PaymentBalance)
                        };

        // The query is materialized here so the null handling for labels and values below runs in
        // memory; a null balance sum is charted as zero.
        var query = agencyBalances.ToList();

        var result = new ChartDataDto
        {
            Entries = query.Select(p => new ChartEntry
            {
                Label = p.AgencyName ?? "Unknown Agency",
                Value = p.PaymentBalance == null ? decimal.Zero : (decimal)p.PaymentBalance
            }).ToList()
        };

        return result;
    }
}
