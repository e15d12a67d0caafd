/*
 * Serves collection and revenue reports, mostly by passing filters to a collection-report
 * repository and returning its result unchanged. RevenueCollectionAsync reshapes the repository's
 * report rows into revenue records. GetRevenueByType, GetRevenueByAgency and GetFinancialSummary
 * compute their own results. Each starts from GetCollectionReports, which builds the two filters
 * and keeps six fields. Each then finds the latest and second-latest payment years and works out
 * totals and year-on-year growth from them.
 */
using MIS.Application.Collections;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using System.Linq.Expressions;

namespace MIS.Infrastructure.Services;

public class CollectionService : ICollectionService
{
    /// <summary>
    /// Source of every report query and of the rows the dashboard methods aggregate.
    /// </summary>
    private readonly ICollectionReportRepository _collectionReports;
    private readonly Application.Assessments.IAssessmentService _assessmentService;
    /// <summary>
    /// Used in this class only by CreateConnection.
    /// </summary>
    private readonly Application.Abstractions.Data.ISqlConnectionFactory _sqlConnectionFactory;
    public CollectionService(ICollectionReportRepository collectionReports, Application.Assessments.IAssessmentService assessmentService,
        Application.Abstractions.Data.ISqlConnectionFactory sqlConnectionFactory)
    {
        _sqlConnectionFactory = sqlConnectionFactory;

        _collectionReports = collectionReports;
        _assessmentService = assessmentService;
    }

    /// <summary>
    /// Nullable dates and arrays are passed on as they are, so how a null filter is treated depends
    /// on the repository.
    /// </summary>
    public async Task<List<CollectionReportDto>> GetCollectionsAsync(DateTime? startDate, DateTime? endDate, string[]? agencyCodes, string[]? agencyLocations)
    {
        return await _collectionReports.GetCollectionsAsync(startDate,endDate,agencyCodes, agencyLocations);
    }

    /// <summary>
    /// Only forwards the cancellation token; what gets saved is decided by the repository.
    /// </summary>
    public async Task SaveCollectionReportsAsync(CancellationToken cancellationToken)
        => await _collectionReports.SaveCollectionReportsAsync(cancellationToken);

    public async Task<IQueryable<CollectionAgencyDto>> GetCollectionsAgencySummaryAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken)
    {
        return await _collectionReports.GetCollectionsAgencySummaryAsync(startDate, endDate, agencyCodes, agencyLocations, cancellationToken);
    }

    public async Task<IQueryable<PaymentTypeDistributionDto>> GetPaymentTypesDistributionAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken)
    {
        return await _collectionReports.GetPaymentTypesDistributionAsync(startDate, endDate, agencyCodes, agencyLocations, cancellationToken);
    }

    public async Task<IQueryable<CollectionTrendsDto>> GetCollectionTrendsAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken)
    {
        return await _collectionReports.GetCollectionTrendsAsync(startDate, endDate, agencyCodes, agencyLocations, cancellationToken);
    }

    /// <summary>
    /// agencyCode picks one agency, while agencyCodes and agencyLocations keep the wider filter;
    /// all of them go to the repository.
    /// </summary>
    public async Task<IQueryable<CollectionReportDto>> GetTransactionDetailsByAgencyAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, string agencyCode, CancellationToken cancellationToken)
    {
        return await _collectionReports.GetTransactionDetailsByAgencyAsync(startDate, endDate, agencyCodes, agencyLocations, agencyCode, cancellationToken);

    }

    public async Task<CollectionsSummaryDto> GetCollectionsSummaryAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken)
    {
        return await _collectionReports.GetCollectionsSummaryAsync(startDate, endDate, agencyCodes, agencyLocations, cancellationToken);
    }
    public async Task<IQueryable<CollectionReportDto>> GetCollectionReportsIQueriableAsync(CollectionFilter filter)
    {
        return await _collectionReports.GetCollectionReportsIQueriableAsync(filter);
    }

    public async Task<List<CollectionReportDto>> CollectionReportsAsync(CollectionFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter)
    {
        return await _collectionReports.CollectionReportsAsync(filter, taxPayerArchiveFilter);
    }

    /// <summary>
    /// Awaits the full report list before mapping, so the projection runs in memory over every
    /// returned row. Amount becomes AmountPaid and PaymentDate becomes CreatedAt; the other fields
    /// keep their names.
    /// </summary>
    public async Task<List<RevenueCollectionDto>> RevenueCollectionAsync(CollectionFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter)
    {
        // The revenue office stands for the region of the overview.
        return (await _collectionReports.CollectionReportsAsync(filter, taxPayerArchiveFilter))
            .Select(c => new RevenueCollectionDto
            {
                LgaCode = c.LgaId,
                RegionCode = c.RevenueOfficeId,
                RegionName = c.RevenueOfficeName,
                ChannelCode = c.ChannelCode,
                ChannelName = c.ChannelName,
                RevenueCode = c.RevenueCode,
                RevenueName = c.RevenueName,
                AgencyCode = c.AgencyCode,
                AgencyName = c.AgencyName,
                AmountPaid = c.Amount,
                CreatedAt = c.PaymentDate
            })
            .ToList();
    }

    /// <summary>
    /// Returns what the factory creates without keeping a reference, so closing and disposing the
    /// connection is up to the caller.
    /// </summary>
    public System.Data.IDbConnection CreateConnection() => _sqlConnectionFactory.CreateConnection();

    public async Task<RevenueContributionsResponse> GetRevenueContributionsByMDAsAsync(string[] agencyCodes, string[] locationCodes, DateTime? fromDate, DateTime? toDate)
    {
        return await _collectionReports.GetRevenueContributionsByMDAsAsync(agencyCodes, locationCodes, fromDate, toDate);
    }


    public async Task<IQueryable<CollectionByRevenueTypeReportDto>> GetRevenueTypeTransactionsByAgencyAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, string agencyCode, CancellationToken cancellationToken)
    {
        return await _collectionReports.GetRevenueTypeTransactionsByAgencyAsync(startDate, endDate, agencyCodes, agencyLocations, agencyCode, cancellationToken);

    }

    public async Task<IQueryable<CollectionReportDto>> GetTransactionDetailsByRevenueCodeAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, string revenueCode, string agencyCode, CancellationToken cancellationToken)
    {
        return await _collectionReports.GetTransactionDetailsByRevenueCodeAsync(startDate, endDate, agencyCodes, agencyLocations, revenueCode, agencyCode, cancellationToken);

    }


    public async Task<IQueryable<CollectionTrendsDto>> GetWTHCollectionTrendsAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken)
    {
        return await _collectionReports.GetWTHCollectionTrendsAsync(startDate, endDate, agencyCodes, agencyLocations, cancellationToken);
    }


    public IQueryable<CollectionReportDto> CollectionReportsLocal(CollectionFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter)
    {
        return _collectionReports.CollectionReportsLocal(filter,taxPayerArchiveFilter);
    }
    /// <summary>
    /// The selector is an expression tree, so the repository can fold the projection into its query
    /// instead of receiving a compiled delegate; T must be a reference type.
    /// </summary>
    public IQueryable<T> CollectionReportsLocal<T>(CollectionFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter,Expression<Func<CollectionReportDto,T>> selector) where T: class
    {
        return _collectionReports.CollectionReportsLocal<T>(filter,taxPayerArchiveFilter, selector);
    }
    public List<RevenueByTypeDashV2Dto> GetRevenueByType(string[] agencyCodes, string[] locationCodes,DateTime? fromDate,DateTime? toDate)
    {
        var collectionReports = GetCollectionReports(agencyCodes, locationCodes,fromDate,toDate);

        // Distinct payment years, newest first; rows from 2023 and 2024 give [2024, 2023]. Every
        // row must have a PaymentDate and an Amount, since both are read through .Value.
        var years = collectionReports
            .Select(r => r.PaymentDate.Value.Year)
            .Distinct()
            .OrderByDescending(y => y)
            .ToList();

        // FirstOrDefault on a List<int> yields 0 rather than null. With only one distinct year,
        // previousYear therefore holds 0, matches no rows, and the growth falls to 0.
        int? currentYear = years.FirstOrDefault();
        int? previousYear = years.Skip(1).FirstOrDefault();
        
        // Amount is the group total over every year in the range, while growth compares only the
        // latest year against the one before. Type takes the RevenueName of the group's first row.
        // The previous-year sum is computed twice, once in the guard and once as the argument.
        // Example: 200 in 2023 and 250 in 2024 give Amount 450 and PercentageGrowth (250 - 200) /
        // 200 * 100 = 25.
        var revenueByRevenueCode = collectionReports
            .GroupBy(r => r.RevenueCode)
            .Select(g => new RevenueByTypeDashV2Dto
            {
                Type = g.FirstOrDefault(r => r.RevenueCode == g.Key).RevenueName,
                Amount = g.Sum(r => r.Amount.Value),
                PercentageGrowth = previousYear.HasValue && collectionReports.Where(r => r.RevenueCode == g.Key && r.PaymentDate.Value.Year == previousYear.Value).Sum(r => r.Amount.Value) > 0
                    ? CalculateGrowth(
                          collectionReports.Where(r => r.RevenueCode == g.Key && r.PaymentDate.Value.Year == previousYear.Value).Sum(r => r.Amount.Value),
                        g.Where(r => r.PaymentDate.Value.Year == currentYear.Value).Sum(r => r.Amount.Value))
                    : 0,
                
            })
            .ToList();
        return revenueByRevenueCode;
    }

    public List<RevenueAgencyDashV2Dto> GetRevenueByAgency(string[] agencyCodes, string[] locationCodes, DateTime? fromDate, DateTime? toDate)
    {
        var collectionReports = GetCollectionReports(agencyCodes, locationCodes,fromDate,toDate);


        var years = collectionReports
            .Select(r => r.PaymentDate.Value.Year)
            .Distinct()
            .OrderByDescending(y => y)
            .ToList();

        int? currentYear = years.FirstOrDefault();
        int? previousYear = years.Skip(1).FirstOrDefault();

        // Same calculation as GetRevenueByType, grouped by agency code and labelled with the
        // AgencyName of each group's first row. An agency with no positive previous-year total
        // gets 0 growth.
        var revenueByAgencyCode = collectionReports
                             .GroupBy(r => r.AgencyCode)
                             .Select(g => new RevenueAgencyDashV2Dto
                             {
                                 Agency = g.FirstOrDefault(r => r.AgencyCode == g.Key).AgencyName,
                                 Amount = g.Sum(r => r.Amount.Value),
                                 PercentageGrowth = previousYear.HasValue && collectionReports.Where(r => r.AgencyCode == g.Key && r.PaymentDate.Value.Year == previousYear.Value).Sum(r => r.Amount.Value) > 0
                                     ? CalculateGrowth(
                                           collectionReports.Where(r => r.AgencyCode == g.Key && r.PaymentDate.Value.Year == previousYear.Value).Sum(r => r.Amount.Value),
                                         g.Where(r => r.PaymentDate.Value.Year == currentYear.Value).Sum(r => r.Amount.Value))
                                     : 0,



                             })
                             .ToList();

        return revenueByAgencyCode;
    }

    /// <summary>
    /// Agency codes and dates go into the collection filter and locations go into the taxpayer
    /// filter. The anonymous projection narrows the query to six fields before they are copied into
    /// CollectionReport objects. Any other CollectionReport property therefore stays at its
    /// default.
    /// </summary>
    private IQueryable<CollectionReport> GetCollectionReports(string[] agencyCodes, string[] locationCodes, DateTime? fromDate, DateTime? toDate)
    {
        var baseFilter = new CollectionFilter
        {
            AgencyCodes = agencyCodes,
            StartDate = fromDate,
            EndDate = toDate
        };

        var taxPayerFilter = new TaxPayerArchiveFilter
        {
            AgencyLocations = locationCodes
        };

        // Project only minimal fields from repository
        return _collectionReports.CollectionReportsLocal(baseFilter, taxPayerFilter, e => new
        {
            e.AgencyName,
            e.AgencyCode,
            e.RevenueName,
            e.Amount,
            e.PaymentDate,
            e.RevenueCode
        })
        // Now map to entity/domain type
        .Select(e => new CollectionReport()
        {
            AgencyName = e.AgencyName,
            AgencyCode = e.AgencyCode,
            RevenueName = e.RevenueName,
            Amount = e.Amount,
            PaymentDate = e.PaymentDate,
            RevenueCode = e.RevenueCode
        });
    }

    public FinancialSummaryDashV2Dto GetFinancialSummary(string[] agencyCodes, string[] locationCodes, DateTime? fromDate, DateTime? toDate)
    {
        var collectionReports = GetCollectionReports(agencyCodes, locationCodes,fromDate,toDate);

        // The query is passed in as an IEnumerable, so finding the years reads all matching rows
        // in memory.
        var (currentYear, previousYear) = GetCurrentAndPreviousYears(collectionReports);
        // Sums every row across all years in the range; this value, not the latest year's, is
        // returned as TotalCollected.
        var currentYearCollection = collectionReports.Sum(r => r.Amount.Value);
        var latestYearCollection = currentYear.HasValue
            ? collectionReports.Where(r => r.PaymentDate.Value.Year == currentYear.Value).Sum(r => r.Amount.Value)
            : 0;

        var previousYearCollection = previousYear.HasValue
            ? collectionReports.Where(r => r.PaymentDate.Value.Year == previousYear.Value).Sum(r => r.Amount.Value)
            : 0;

        // A previous-year total of 0 gives 0 growth instead of a division. Example: latest 1,100
        // and previous 1,000 give (1,100 - 1,000) / 1,000 * 100 = 10.
        var yearOnYearGrowth = previousYearCollection == 0
            ? 0
            : ((latestYearCollection - previousYearCollection) / previousYearCollection) * 100;

        // Growth of zero or more gets a leading plus, so 10 becomes +10.00% and 0 becomes +0.00%.
        // Negative values already carry their minus sign, so -5.5 becomes -5.50%.
        return new FinancialSummaryDashV2Dto
        {
            TotalCollected = currentYearCollection,
            YearOnYearGrowth = yearOnYearGrowth >= 0
                ? $"+{yearOnYearGrowth:F2}%"
                : $"{yearOnYearGrowth:F2}%"
        };
    }

    /// <summary>
    /// Because the parameter is IEnumerable, LINQ to Objects runs here and every row is enumerated.
    /// With fewer than two distinct years the result is (year, 0) or (0, 0), since FirstOrDefault
    /// on ints returns 0.
    /// </summary>
    private (int? currentYear, int? previousYear) GetCurrentAndPreviousYears(IEnumerable<CollectionReport> collectionReports)
    {
        var years = collectionReports
            .Select(r => r.PaymentDate.Value.Year)
            .Distinct()
            .OrderByDescending(y => y)
            .ToList();

        return (years.FirstOrDefault(), years.Skip(1).FirstOrDefault());
    }

    /// <summary>
    /// Both callers already require a positive previousAmount, but the zero check stops a division
    /// by zero on its own. Example: previous 200 and current 150 give (150 - 200) / 200 * 100 =
    /// -25.
    /// </summary>
    private static decimal CalculateGrowth(decimal previousAmount, decimal currentAmount)
    {
        if (previousAmount == 0) return 0;
        return ((currentAmount - previousAmount) / previousAmount) * 100;
    }
    /// <summary>
    /// A zero or negative total returns 0. Otherwise the result is the amount's share in percent,
    /// so 25 of 200 gives 12.5.
    /// </summary>
    private static decimal CalculatePercentageContribution(decimal amount, decimal totalAmount)
    {
        if (totalAmount <= 0) return 0;
        return (amount / totalAmount) * 100;
    }



}
