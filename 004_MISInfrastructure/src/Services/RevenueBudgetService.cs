/*
 * Compares budgeted revenue with actual collections, either for a fiscal year or for a date range,
 * and can narrow both to a set of agency codes. Budget figures are ProjectedRevenue values from
 * the revenue budget repository. Actual figures are Amount values from collection reports. Each
 * public method builds one or both sides and returns totals, per-agency rows with a variance, or
 * monthly and yearly series. Monthly budget series spread a yearly projection evenly over twelve
 * months. Most month labels come from the shared months map, and only the two monthly-details
 * methods read the monthly budget repository.
 */
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
using MIS.Domain.Budgets.MonthlyBudget;
using MIS.Domain.Budgets.TaxOffice;
using MIS.Domain.Budgets.TaxOffice.DTO;
using MIS.Domain.Collections.Collection;
using Microsoft.EntityFrameworkCore;
using MIS.Domain.Collections.Collection.DTOs;

namespace MIS.Infrastructure.Services;

public partial class RevenueBudgetService : IRevenueBudgetService
{

  /// <summary>
  /// Provides the AgencyCode to AgencyName pairs that the per-agency detail methods attach to their
  /// rows.
  /// </summary>
  private readonly ICollectionAgencyRepository _collectionAgencyRepository;
  private readonly IRevenueBudgetRepository _revenueBudgetRepo;
  private readonly ICollectionReportRepository _collectionReportRepo;
  private readonly IRevenueBudgetMonthlyRepository _revenueBudgetMonthlyRepo;
  /// <summary>
  /// Maps month numbers 1 to 12 to three-letter labels. It labels the fiscal-year monthly series
  /// and the "Mon yyyy" strings of the date-range actuals and per-agency budget splits. Any other
  /// month number makes the indexer throw KeyNotFoundException.
  /// </summary>
  private Dictionary<int, string> months;

  public RevenueBudgetService(IRevenueBudgetRepository revenueBudgetRepo,
    ICollectionReportRepository collectionReportRepo,
    IRevenueBudgetMonthlyRepository revenueBudgetMonthlyRepo, ICollectionAgencyRepository collectionAgencyRepository
  )
  {
    _collectionAgencyRepository = collectionAgencyRepository;
    _revenueBudgetRepo = revenueBudgetRepo;
    _collectionReportRepo = collectionReportRepo;
    _revenueBudgetMonthlyRepo = revenueBudgetMonthlyRepo;
    months = new Dictionary<int, string>
    {
        { 1,  "Jan" },
        { 2,  "Feb" },
        { 3,  "Mar" },
        { 4,  "Apr" },
        { 5,  "May" },
        { 6,  "Jun" },
        { 7,  "Jul" },
        { 8,  "Aug" },
        { 9,  "Sep" },
        { 10, "Oct" },
        { 11, "Nov" },
        { 12, "Dec" }
    };
  }

  /// <summary>
  /// Hands back the repository query without running it, so filtering and execution are left to the
  /// caller.
  /// </summary>
  public async Task<IQueryable<RevenueBudget>> RevenueBudgetsAsync(BudgetFilter budgetFilter)
      => await _revenueBudgetRepo.GetFiltrableAllQAsync(budgetFilter);

  /// <summary>
  /// Both totals use the same fiscal year and agency codes. Projected revenue is summed from
  /// budgets and collected amounts from collection reports, each as its own database sum.
  /// </summary>
  public async Task<RevenueBudgetSummaryDto> GetBudgetSummary(int fiscalYear, string[] agencyCodes)
  {
    var queryCollection = await _collectionReportRepo.GetCollectionReportsIQueriableAsync(new CollectionFilter { Year = fiscalYear, AgencyCodes = agencyCodes });
    var q = await _revenueBudgetRepo.GetFiltrableAllQAsync(new BudgetFilter { FiscalYear = fiscalYear, AgencyCodes = agencyCodes });
    var totalProjectedRevenue = q.Sum(b => b.ProjectedRevenue);
    var totalActualRevenue = queryCollection.Sum(b => b.Amount);
    return new RevenueBudgetSummaryDto
    {
      TotalBudgetedRevenue = totalProjectedRevenue,
      TotalActualRevenue = totalActualRevenue
    };
  }
  /// <summary>
  /// The actual total covers the exact date range. The budgeted total is the sum of the month
  /// entries that GetBudgetedRevenue lists for that range.
  /// </summary>
  public async Task<RevenueBudgetSummaryDto> GetBudgetSummary(DateTime dateFrom, DateTime dateTo, string[] agencyCodes)
  {
    var queryCollection = await _collectionReportRepo.GetCollectionReportsIQueriableAsync(new CollectionFilter { StartDate = dateFrom, EndDate = dateTo, AgencyCodes = agencyCodes });
    var totalBudgetTotal = (await GetBudgetedRevenue(dateFrom, dateTo, agencyCodes)).Sum(b => b.Amount);
    var totalActualRevenue = queryCollection.Sum(b => b.Amount);
    return new RevenueBudgetSummaryDto
    {
      TotalBudgetedRevenue = totalBudgetTotal,
      TotalActualRevenue = totalActualRevenue
    };
  }

  /// <summary>
  /// Builds one row per agency and year from two sides. The budget side totals the agency's
  /// projection, the collection side totals its collections, and the two are joined on year and
  /// agency code.
  /// </summary>
  public async Task<IQueryable<RevenueBudgetDetailDto>> GetBudgetDetailsByAgencyAsync(int fiscalYear, string[] agencyCodes)
  {
    // ToDictionary throws ArgumentException if two agencies share an AgencyCode, so codes must be
    // unique for this lookup.
    var commonCollectionAgencies = _collectionAgencyRepository.GetFilterableAllQAsync(new MIS.Domain.Collections.Collection.DTOs.CollectionAgencyFilter { AgencyCodes = agencyCodes }).GetAwaiter().GetResult();
    var keyVal = commonCollectionAgencies.ToDictionary(k => k.AgencyCode, v => v.AgencyName);

    var collectionReportsQ = await _collectionReportRepo.GetCollectionReportsIQueriableAsync(new CollectionFilter { Year = fiscalYear,  AgencyCodes = agencyCodes });

    var collectionReports = collectionReportsQ
    .GroupBy(b => new { b.AgencyCode, b.Year })
    .Select(g => new
    {
      g.Key.Year,
      g.Key.AgencyCode,
      ActualTotal = g.Sum(b => b.Amount),
      AgencyName = keyVal.GetValueOrDefault(g.Key.AgencyCode ?? "")
    }).AsQueryable();

    // Returns each agency's yearly projection already split into twelve monthly rows.
    var budgetsReports = await GetFiltrableDateRangeAllQAsync(new DateBasedBudgetFilter { BudgetFilter = new BudgetFilter { FiscalYear = fiscalYear, AgencyCodes = agencyCodes } });

    // Regrouping by agency and year adds the monthly split back up. For example, 1200 becomes
    // twelve rows of 100 and sums to 1200 again.
    var budgetReports = budgetsReports
    .GroupBy(b => new { b.AgencyCode, Year = b.Year.GetValueOrDefault() })
    .Select(g => new
    {
      g.Key.Year,
      g.Key.AgencyCode,
      ActualTotal = g.Sum(b => b.Amount),
    }).AsQueryable();

    // This is an inner join, so an agency-year with a budget but no collections, or the reverse,
    // does not appear in the result.
    var res = from budget in budgetReports
              join collection in collectionReports on new { budget.Year, budget.AgencyCode } equals new { collection.Year, collection.AgencyCode }
              select new RevenueBudgetDetailDto
              {
                AgencyCode = collection.AgencyCode,
                AgencyName = collection.AgencyName,
                FiscalYear = collection.Year.ToString(),
                ProjectedRevenue = budget.ActualTotal,
                ActualRevenue = collection.ActualTotal,
                Variance = budget.ActualTotal - collection.ActualTotal,
              };
    return res;
  }

  /// <summary>
  /// Budgets are taken for every whole year the range touches, while collections are limited to the
  /// exact dates. A range from July 2023 to June 2024 therefore compares the full 2023 and 2024
  /// projections with one year of collections. Rows from both sides are grouped by the same agency
  /// and year keys.
  /// </summary>
  public async Task<IQueryable<RevenueBudgetDetailDto>> GetBudgetDetailsByAgencyAsync(DateTime dateFrom, DateTime dateTo, string[] agencyCodes)
  {
    var reports = await GetAgencyBudgetedRevenue(dateFrom, dateTo, agencyCodes);

    // A missing budget year becomes 0 here, so such rows join only with collections recorded under
    // year 0.
    var totalBudgetedGroupAmount = reports
        .GroupBy(b => new { b.AgencyCode, Year = b.Year.GetValueOrDefault() })
        .Select(g => new
        {
          g.Key.AgencyCode,
          g.Key.Year,
          TotalBudgetedAmount = g.Sum(b => b.Amount)
        });


    var commonCollectionAgencies = _collectionAgencyRepository.GetFilterableAllQAsync(new MIS.Domain.Collections.Collection.DTOs.CollectionAgencyFilter { AgencyCodes = agencyCodes }).GetAwaiter().GetResult();
    var keyVal = commonCollectionAgencies.ToDictionary(k => k.AgencyCode, v => v.AgencyName);


    var collectionReports = await _collectionReportRepo.GetCollectionReportsIQueriableAsync(
         new CollectionFilter
         {
           StartDate = dateFrom,
           EndDate = dateTo,
           AgencyCodes = agencyCodes
         });

    // Reports with no agency code are left out here. The fiscal-year overload does not apply this
    // filter, so the two overloads can total differently for the same period.
    var actualCollectionSumGrouped = collectionReports
  .Where(b => !string.IsNullOrEmpty(b.AgencyCode))
  .GroupBy(b => new { b.AgencyCode, b.Year })
  .Select(g => new
  {
    g.Key.AgencyCode,
    g.Key.Year,
    ActualTotal = g.Sum(b => b.Amount),
    AgencyName = keyVal.GetValueOrDefault(g.Key.AgencyCode),
  })
  .AsQueryable();

    var res = from budget in totalBudgetedGroupAmount
              join actual in actualCollectionSumGrouped on new { budget.Year, budget.AgencyCode } equals new { actual.Year, actual.AgencyCode }
              select new RevenueBudgetDetailDto
              {
                AgencyCode = actual.AgencyCode,
                AgencyName = actual.AgencyName,
                FiscalYear = actual.Year.ToString(),
                ProjectedRevenue = budget.TotalBudgetedAmount,
                ActualRevenue = actual.ActualTotal,
                Variance = budget.TotalBudgetedAmount - actual.ActualTotal,
              };
    return res.AsQueryable();

  }

  /// <summary>
  /// Pairs a twelve-entry budget series with collections grouped by month for the same year and
  /// agencies.
  /// </summary>
  public async Task<ActualBudgetedRevenueMonthlyResponse> GetRevenueTrendMonthlyAsync(int fiscalYear, string[] agencyCodes)
  {

    var response = new ActualBudgetedRevenueMonthlyResponse();
    response.BudgetedRevenue = await GetBudgetedRevenue(fiscalYear, agencyCodes);
    response.ActualRevenue = await ActualRevenue(fiscalYear, agencyCodes);
    return response;
  }
  /// <summary>
  /// Date-range counterpart: the budget entries cover every month in the range, while the actual
  /// entries exist only for months that have collection reports.
  /// </summary>
  public async Task<ActualBudgetedRevenueMonthlyResponse> GetRevenueTrendMonthlyAsync(DateTime dateFrom, DateTime dateTo, string[] agencyCodes)
  {
    var response = new ActualBudgetedRevenueMonthlyResponse();
    response.BudgetedRevenue = await GetBudgetedRevenue(dateFrom, dateTo, agencyCodes);
    response.ActualRevenue = await ActualRevenue(dateFrom, dateTo, agencyCodes);
    return response;
  }

  /// <summary>
  /// Each side is a single-entry list holding the fiscal year's total.
  /// </summary>
  public async Task<ActualBudgetedRevenueYearlyResponse> GetRevenueBudgetsYearlyTrend(int fiscalYear, string[] agencyCodes)
  {
    var response = new ActualBudgetedRevenueYearlyResponse();
    response.BudgetedRevenue = await GetBudgetedRevenueYearly(fiscalYear, agencyCodes);
    response.ActualRevenue = await ActualRevenueYearly(fiscalYear, agencyCodes);
    return response;
  }

  /// <summary>
  /// Covers eleven fiscal years ending at the given one; 2024 gives 2014 through 2024. int.Parse
  /// throws FormatException on a non-numeric year, and a missing actual revenue is reported as 0.
  /// </summary>
  public async Task<IEnumerable<RevenueBudgetDTO>> GetRevenueBudgetsTrendOld(string fiscalYear)
  {
    var targetYear = int.Parse(fiscalYear);
    var startYear = targetYear - 10;
    var revenueBudgets = await GetRevenueBudgetsForYears(startYear, targetYear);
    var revenueBudgetDtos = revenueBudgets.Select(rb => new RevenueBudgetDTO
    {
      FiscalYear = rb.FiscalYear.ToString(),
      ProjectedRevenue = rb.ProjectedRevenue,
      ActualRevenue = rb.ActualRevenue ?? 0
    }).ToList();
    return revenueBudgetDtos;
  }

  /// <summary>
  /// The empty BudgetFilter loads all budgets before the year range is applied. The range is
  /// inclusive at both ends and sorted by year, and ToList runs the query before returning.
  /// </summary>
  private async Task<IEnumerable<RevenueBudget>> GetRevenueBudgetsForYears(int startYear, int endYear)
  {
    var revenueBudgetsQuery = await _revenueBudgetRepo.GetFiltrableAllQAsync(new BudgetFilter());
    return revenueBudgetsQuery
        .Where(rb => rb.FiscalYear >= startYear && rb.FiscalYear <= endYear)
        .OrderBy(rb => rb.FiscalYear)
        .ToList();
  }

  /// <summary>
  /// Sums the projection for the year and agencies in the database and returns it as one labelled
  /// entry.
  /// </summary>
  private async Task<List<YearlyRevenue>> GetBudgetedRevenueYearly(int fiscalYear, string[] agencyCodes)
  {
    var q = await _revenueBudgetRepo.GetFiltrableAllQAsync(new BudgetFilter { AgencyCodes = agencyCodes, FiscalYear = fiscalYear });
    var totalProjectedRevenue = await q.SumAsync(b => b.ProjectedRevenue);

    return new List<YearlyRevenue>
    {
      new YearlyRevenue {Amount = totalProjectedRevenue, Year = fiscalYear.ToString() }
    };
  }

  /// <summary>
  /// Same shape as the yearly budget entry, but the collection sum runs synchronously.
  /// </summary>
  private async Task<List<YearlyRevenue>> ActualRevenueYearly(int fiscalYear, string[] agencyCodes)
  {
    var queryCollection = await _collectionReportRepo.GetCollectionReportsIQueriableAsync(new CollectionFilter { Year = fiscalYear, AgencyCodes = agencyCodes });
    var totalActualRevenue = queryCollection.Sum(b => b.Amount);
    return new List<YearlyRevenue>() { new YearlyRevenue { Amount = totalActualRevenue, Year = fiscalYear.ToString() } };
  }

  /// <summary>
  /// Sorted by month number only, and labels carry no year. Each month with reports produces one
  /// entry per distinct Year in the filtered reports.
  /// </summary>
  private async Task<List<MonthlyRevenue>> ActualRevenue(int fiscalYear, string[] agencyCodes)
  {
    var queryCollectionReports = await _collectionReportRepo.GetCollectionReportsIQueriableAsync(
      new CollectionFilter
      {
        Year = fiscalYear,
        AgencyCodes = agencyCodes
      });

    var collectionMonthlyReports = queryCollectionReports
    .GroupBy(b => new { b.Month, b.Year })
    .Select(g => new { Month = g.Key.Month, Amount = g.Sum(b => b.Amount), Year = g.Key.Year })
    .OrderBy(a => a.Month)
    .Select(g => new MonthlyRevenue { Amount = g.Amount, Month = months[g.Month] })
    .ToList();
    return collectionMonthlyReports;
  }

  /// <summary>
  /// Spreads the yearly projection evenly, so 1200 gives twelve entries of 100, one per label in
  /// the months map.
  /// </summary>
  private async Task<List<MonthlyRevenue>> GetBudgetedRevenue(int fiscalYear, string[] agencyCodes)
  {
    var q = await _revenueBudgetRepo.GetFiltrableAllQAsync(new BudgetFilter { AgencyCodes = agencyCodes, FiscalYear = fiscalYear });
    var totalProjectedRevenue = await q.SumAsync(b => b.ProjectedRevenue);

    return months.Select(x => new MonthlyRevenue { Amount = (totalProjectedRevenue / 12), Month = x.Value }).ToList();
  }

  /// <summary>
  /// Groups budgets by agency and fiscal year in the database, then expands each group into twelve
  /// monthly rows in memory. An agency with two budget years yields twenty-four rows.
  /// </summary>
  private async Task<List<MonthlyAgencyRevenue>> GetFiltrableDateRangeAllQAsync(DateBasedBudgetFilter dateBasedBudgetFilter)
  {
    var budgetFilter = dateBasedBudgetFilter.BudgetFilter;
    var budgetRevenueQ = await _revenueBudgetRepo.GetFiltrableAllQAsync(budgetFilter);
    var totalsPerAgency = await budgetRevenueQ
      .GroupBy(b => new { b.AgencyCode, b.FiscalYear })
      .Select(g => new { g.Key.AgencyCode, g.Key.FiscalYear, Total = g.Sum(b => b.ProjectedRevenue) })
      .ToListAsync();
    // Only the years and AgencyCodes reach the budget query, and each agency's yearly total is split
    // evenly over the 12 months. Labels take the form "Mon yyyy" to match the date-range actual-revenue labels.
    return totalsPerAgency.SelectMany(a => months.Select(m => new MonthlyAgencyRevenue { AgencyCode = a.AgencyCode, Year = a.FiscalYear, Month = $"{m.Value} {a.FiscalYear}", Amount = a.Total / 12 })).ToList();
  }

  /// <summary>
  /// The DateFrom and DateTo values are passed along, but the result is still whole-year splits for
  /// every year between the two dates.
  /// </summary>
  private async Task<List<MonthlyAgencyRevenue>> GetAgencyBudgetedRevenue(DateTime dateFrom, DateTime dateTo, string[] agencyCodes)
  {
    var generateDateAgencyBudgets = await GetFiltrableDateRangeAllQAsync(new DateBasedBudgetFilter
    {
      BudgetFilter = new BudgetFilter { AgencyCodes = agencyCodes, FromYear = dateFrom.Year, ToYear = dateTo.Year },
      DateFrom = dateFrom,
      DateTo = dateTo
    });
    // Each month row keeps the agency whose budget it holds.
    return generateDateAgencyBudgets.Select(m =>
    {
      return new MonthlyAgencyRevenue
      {
        Amount = m.Amount,
        AgencyCode = m.AgencyCode,
        Month = m.Month,
        Year = m.Year
      };
    }).ToList();
  }

  /// <summary>
  /// Head and tail are the first days of their months, so the day parts do not change the count.
  /// November 2023 to February 2024 gives (1 × 12) + 2 − 11 + 1 = 4 entries, and the same month at
  /// both ends gives one. An end more than a month before the start makes the count negative, and
  /// Enumerable.Range throws.
  /// </summary>
  public async Task<List<MonthlyRevenue>> GetBudgetedRevenue(DateTime dateFrom, DateTime dateTo, string[] agencyCodes)
  {
    var head = new DateTime(dateFrom.Year, dateFrom.Month, 1);
    var tail = new DateTime(dateTo.Year, dateTo.Month, 1);

    // This local list shadows the months field, so the shared labels are not used in this method.
    var months = Enumerable
    .Range(0, ((tail.Year - head.Year) * 12) + tail.Month - head.Month + 1)
    .Select(m =>
    {
      var dt = head.AddMonths(m);
      return new { Year = dt.Year, Month = dt.Month };
    }).ToList();

    var monthlyRevenues = months.Select(m => new MonthlyRevenue
    {
      Year = m.Year,
      Month = $"{System.Globalization.DateTimeFormatInfo.CurrentInfo.GetAbbreviatedMonthName(m.Month)} {m.Year}",
      Amount = decimal.Zero
    }).ToList();
    return monthlyRevenues;
  }

  /// <summary>
  /// Groups collections by year and month, orders them by year then month, and labels each entry
  /// "Mon yyyy" so entries from different years stay distinct.
  /// </summary>
  private async Task<List<MonthlyRevenue>> ActualRevenue(DateTime dateFrom, DateTime dateTo, string[] agencyCodes)
  {
    var queryCollectionReports = await _collectionReportRepo.GetCollectionReportsIQueriableAsync(new CollectionFilter { StartDate = dateFrom, EndDate = dateTo, AgencyCodes = agencyCodes });

    var collectionMonthlyReportsSum = queryCollectionReports
    .GroupBy(b => new { b.Month, b.Year })
    .OrderBy(g => g.Key.Year).ThenBy(g => g.Key.Month)
    .Select(g => new { Month = g.Key.Month, Amount = g.Sum(b => b.Amount), Year = g.Key.Year })
    .ToList();

    return collectionMonthlyReportsSum.Select(
          x => new MonthlyRevenue { Amount = x.Amount, Month = $"{months[x.Month]} {x.Year}", Year = x.Year }
          ).ToList();
  }

  /// <summary>
  /// Passes the year and revenue code to the repository, with the year first, and returns its query
  /// unchanged.
  /// </summary>
  public async Task<IQueryable<MonthlyRevenueBudgetByRevenueDto>> GetMonthlyRevenueDetails(string revenueCode, int fiscalYear)
  {
    var monthlyDetails = await _revenueBudgetMonthlyRepo.GetFilterableMonthlyRevenueDetails(fiscalYear, revenueCode);
    return monthlyDetails;
  }

  /// <summary>
  /// Same pass-through as GetMonthlyRevenueDetails, keyed by agency code instead of revenue code.
  /// </summary>
  public async Task<IQueryable<RevenueBudgetsDto>> GetMonthlyAgencyRevenueDetails(string agencyCode, int fiscalYear)
  {
    var monthlyDetails = await _revenueBudgetMonthlyRepo.GetFilterableMonthlyAgencyRevenueDetails(fiscalYear, agencyCode);
    return monthlyDetails;
  }

  public async Task<List<RevenueDetailByRevenue>> GetRevenueDetailsByRevenueAsync(
      DateTime? startDate,
      DateTime? endDate,
      string[]? agencyCodes,
      string[]? agencyLocations)
  {
    // The null-forgiving operators only silence compiler warnings, so null codes or locations are
    // passed on as null.
    return await GetRevenueDetailByRevenueAsync(agencyCodes!, startDate, endDate, agencyLocations!);
  }
}
