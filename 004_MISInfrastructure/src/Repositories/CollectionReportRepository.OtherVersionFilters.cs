/*
 * Reads collection payments with one hand-written SQL query run through Dapper, then filters,
 * groups and converts the rows in memory for report methods, and keeps a cache table in step
 * through EF Core. GetCollectionReportDtosAsync is the shared source: the filter, yearly summary
 * and trend methods each call it, optionally bounded by dates, and then apply agency and service
 * filters in LINQ to objects. Summary and trend amounts are divided by monthly exchange rates from
 * GetExchangeRateMonthlySum, falling back to the latest year's rate when the requested range has
 * none. The budget method instead queries the revenue budget repository and spreads each fiscal
 * year's projected total evenly over the requested months.
 */
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.TaxOffice.DTO;
using MIS.Domain.CacheDBStrategy.Collections;
using MIS.Domain.Collections.Collection.CommandDTOs;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.CollectionsReportArchive.Enums;
using MIS.Domain.Referential.BusinessPartners.Customers;
using MIS.Domain.Referential.Currencies.CurrencyConversion.Dtos;
using MIS.Domain.Referential.Products.ProductCategories;
using MIS.Domain.Referential.Products.ProductStatuses;
using MIS.Domain.Referential.Products.Products;
using MIS.Domain.Referential.Taxation.Offices;
using MIS.Domain.Referential.Taxation.Services;
using MIS.Domain.Statuses.Abstractions;
using MIS.Domain.TaxAssistance.MyTax;
using MIS.Domain.TaxOfficeBudgets.ProposedBudgets;
using MIS.Domain.TaxPayments.Aggregator;
using MIS.Shared.Contracts.Collections;
using MIS.Shared.Contracts.Common;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using MIS.Domain.Collections.CollectionsReportArchive.ValueObjects;
using MIS.Domain.Abstractions;
using MIS.Domain.Referential.Taxation.DeclarationTypes;
using Dapper;
using MIS.Domain.Collections.CollectionsReportArchive;
using MIS.Domain.Referential.Currencies.CurrencyConversion.ValueObjects;
using MIS.Domain.Statuses.ValueObjects;


namespace MIS.Infrastructure.Repositories;

internal partial class CollectionReportRepository : Repository<MIS.Domain.Collections.CollectionsReportArchive.CollectionsReportArchive, PaymentId>, ICollectionReportRepository
{
    public async Task<List<CollectionReportDto>> GetByFilters_OLD(CollectionReportFilter filter)
    {
        var q = await GetFiltrableAllQAsync(filter);

        throw new Exception();
    }

    /// <summary>
    /// Inserts or updates each cache row one at a time, with one existence query per row, and
    /// commits them all with a single save at the end, so nothing is written if the loop throws
    /// first.
    /// </summary>
    public async Task SyncCollectionPayments(IEnumerable<CollectionReportCache> newData)
    {
        foreach(CollectionReportCache entity in newData)
        {
            // AsNoTracking keeps the existence check from attaching the stored row to the context,
            // where it would clash with the incoming instance of the same key.
            var exists = await _collectionReportCaches
                .AsNoTracking()
                .AnyAsync(c => c.Id == entity.Id);

            if (exists)
            {
                // If the context already tracks an instance with this Id, that tracked instance is
                // marked modified; calling Update on the incoming object instead would make EF
                // Core reject a second instance with the same key.
                var local = _collectionReportCaches.Local.FirstOrDefault(c => c.Id == entity.Id);
                if (local != null)
                {
                    _collectionReportCaches.Update(local); 
                }
                else
                {
                    _collectionReportCaches.Update(entity); 
                }
            }
            else
            {
                await _collectionReportCaches.AddAsync(entity);
            }
        }

        await _unitOfWork.SaveChangesAsync();
    }

    public async Task<CollectionReport?> GetByPaymentId(PaymentId paymentId, CancellationToken cancellationToken)
    {
        // Returns null when no report has this Id, and SingleOrDefaultAsync throws if more than
        // one matches. The result is tracked, so changes made to it are written by the next save
        // on this context.
        var existingEntity = await _collectionReports
            .SingleOrDefaultAsync(r => r.Id == paymentId, cancellationToken);

        return existingEntity;
    }

    /// <summary>
    /// Returns the rows as an in-memory IQueryable: ToList has already run, so any operators the
    /// caller adds run in LINQ to objects, not in SQL. ServiceCodes and AgencyCodes must be
    /// non-null, and a row whose code is null is matched as an empty string, so it passes only if
    /// the list holds an empty string.
    /// </summary>
    public async Task<IQueryable<CollectionReportDto>> GetByFilters(CollectionFilter filter)
    {
        try
        {
            var rawData = (await _collectionReportCaches.ToListAsync());

            List<CollectionReportDto> q;

            // Dates count only when both are given. The SQL then limits rows by materialization
            // date and this Where limits them again by collection date, so a row must fall in the
            // range on both; with either date missing, every payment row is loaded.
            if(filter.FromDate.HasValue && filter.ToDate.HasValue)
                q = (await GetCollectionReportDtosAsync(filter.FromDate.Value.Date, filter.ToDate.Value.Date))
                    .Where(c =>
                        filter.ServiceCodes!.Contains(c.ServiceCode ?? "") && //ovaj uslov je new
                        c.CollectionDate >= filter.FromDate.Value.Date &&
                        c.CollectionDate <= filter.ToDate.Value.Date &&
                        filter.AgencyCodes!.Contains(c.AgencyCode ?? "")
                    ).ToList();
            else
                q = (await GetCollectionReportDtosAsync())
                    .Where(c =>
                        filter.ServiceCodes!.Contains(c.ServiceCode ?? "") && //ovaj uslov je new
                        filter.AgencyCodes!.Contains(c.AgencyCode ?? "")

                    ).ToList();

            var q2 = q.AsQueryable();
            return q2;
        }
        catch(Exception ex)
        {
            throw;
        }
    }

    /// <summary>
    /// Builds one row per month of the year that has collections for the given agencies, each
    /// amount summed over the month and divided by a single exchange rate. Example: a month whose
    /// BudgetPrependedRealValue rows sum to 1000 with a rate of 2 gives BudgetSum 500.
    /// </summary>
    public async Task<IQueryable<CollectionReportDto>> GetSummaryByYearAsync(int year, string[] agencyCodes)
    {
        // Rates for the requested year; the first one found is used for every month.
        IEnumerable<decimal> exchangeRates = (await GetExchangeRateMonthlySum(new FilterExchangeRate() { YearFrom = year, YearTo = year }))
            .Where(kvp => kvp.Year == year)
            .Select(t => t.CurrencyExchangeRate);

        // With no rate for the year, takes one rate from the latest year in the full rate list. If
        // that list is empty too, each First() below throws InvalidOperationException once a group
        // is projected.
        if (!exchangeRates.Any())
        {
            exchangeRates = (await GetExchangeRateMonthlySum())
                .OrderByDescending(kvp => kvp.Year)
                .Take(1)
                .Select(t => t.CurrencyExchangeRate);
        }

        // The chain is deferred: grouping and division run when the returned sequence is
        // enumerated, and again on each enumeration. A null CollectionDate makes the cast throw.
        // Groups are keyed by year and month only, so all given agencies in a month merge into one
        // row whose AgencyNameComputed comes from its first row; TotalIncomeSum adds budget,
        // individuals and parafiskal sums before dividing.
        IEnumerable<CollectionReportDto> q = (await GetCollectionReportDtosAsync(new DateTime(year, 1, 1), new DateTime(year, 12, 31)))
                    .Where(c =>
                        /*donji uslovi su tu zbog MINETRA-116*/
                        /*donji uslov ostaje (MINETRA-155)*/
                        agencyCodes.Contains(c.AgencyCode ?? "")
                    )
                    .Select(c => { c.AgencyNameComputed = c.AgencyName; return c; })
                    .GroupBy(c => new { Year = ((DateTime)c.CollectionDate!).Year, Month = ((DateTime)c.CollectionDate).Month })
                    .Select(g => new CollectionReportDto
                    {
                        Year = g.Key.Year,
                        AgencyNameComputed = g.Select(g => g.AgencyNameComputed).First(),
                        NumericMonth = g.Key.Month,
                        ParafiskalSum = g.Sum(c => c.ParafiskalPrependedRealValue) / (from t in exchangeRates select t).First(),
                        BudgetSum = g.Sum(c => c.BudgetPrependedRealValue) / (from t in exchangeRates select t).First(),
                        BudgetIta = g.Sum(c => c.ItaMyTax) / (from t in exchangeRates select t).First(),
                        BudgetNotIta = g.Sum(c => c.NotItaMyTax) / (from t in exchangeRates select t).First(),
                        BudgetTotalMyTax = g.Sum(c => c.TotalMyTax) / (from t in exchangeRates select t).First(),
                        BudgetTotalMyTaxRealValue = g.Sum(c => c.TotalMyTaxRealValue) / (from t in exchangeRates select t).First(),
                        IndividualsSum = g.Sum(c => c.IndividualsNotItaSum + c.IndividualsItaSum) / (from t in exchangeRates select t).First(),
                        IndividualsNotItaSum = g.Sum(c => c.IndividualsNotItaSum) / (from t in exchangeRates select t).First(),
                        IndividualsItaSum = g.Sum(c => c.IndividualsItaSum) / (from t in exchangeRates select t).First(),

                        MineSum = (g.Sum(c => c.ParafiskalMineSum) + g.Sum(c => c.BudgetMineSum)) / (from t in exchangeRates select t).First(),
                        ParafiskalMineSum = g.Sum(c => c.ParafiskalMineSum) / (from t in exchangeRates select t).First(),
                        BudgetMineSum = g.Sum(c => c.BudgetMineSum) / (from t in exchangeRates select t).First(),
                        BudgetMineIta = g.Sum(c => c.ItaMyTaxMine) / (from t in exchangeRates select t).First(),
                        BudgetMineNotIta = g.Sum(c => c.NotItaMyTaxMine) / (from t in exchangeRates select t).First(),
                        BudgetMineTotalMyTax = g.Sum(c => c.TotalMyTaxMine) / (from t in exchangeRates select t).First(),
                        BudgetMineTotalMyTaxRealValue = g.Sum(c => c.TotalMyTaxMineRealValue) / (from t in exchangeRates select t).First(),

                        TotalIncomeSum = (g.Sum(c => c.BudgetPrependedRealValue) + g.Sum(c => c.IndividualsNotItaSum + c.IndividualsItaSum) + g.Sum(c => c.ParafiskalPrependedRealValue)) / (from t in exchangeRates select t).First(),

                    }).OrderByDescending(c => c.AgencyNameComputed)
                    .ThenByDescending(c => c.Year)
                    .ThenByDescending(c => c.NumericMonth);

        var q2 = q.AsQueryable();
        return q2;
    }

    public async Task<List<decimal>> GetYearsWithData()
    {
        decimal index = await GetExchangeRateSUM("24971583-817f-40ea-b656-53f356eb9b75");

        // Lists each distinct year of CollectionDate among the rows from GetCollectionReportDtos,
        // newest first, as decimals; a null CollectionDate makes the cast throw.
        var q = GetCollectionReportDtos()!.GroupBy(c => ((DateTime)c.CollectionDate!).Year)
                 .Select(g => g.Key);

        return q.Select(g => Convert.ToDecimal(g)).OrderByDescending(g => g).ToList();
    }

    /// <summary>
    /// Produces a twelve-month series per year for the chosen revenue flow: TOTAL sums
    /// TotalPrependedRealValue, HO sums PrependedRealValue, and any other value sums
    /// PrependedRealValue plus ParafiskalPrependedRealValue.
    /// </summary>
    public async Task<List<CollectionTrendsDto>> GetCollectionTrends(CollectionTrendsFilter filter)
    {
        // Each year in the range is divided by the first rate found for that year. A year with
        // no rate falls back to the first rate available.
        var rangeRates = await GetExchangeRateMonthlySum(new FilterExchangeRate() { YearFrom = filter.FromYear, YearTo = filter.ToYear });
        // Keeps the first rate per year; later rates for the same year are ignored.
        var ratesByYear = rangeRates.GroupBy(t => t.Year).ToDictionary(g => g.Key, g => g.First().CurrencyExchangeRate);
        IEnumerable<decimal> exchangeRates = rangeRates
            .Select(t => t.CurrencyExchangeRate);

        // The fallback applies only when the whole range has no rate, in which case ratesByYear is
        // empty and every row uses it; if the full list is empty as well, First() throws as soon
        // as any row is summed.
        if (!exchangeRates.Any())
        {
            exchangeRates = (await GetExchangeRateMonthlySum())
                .OrderByDescending(kvp => kvp.Year)
                .Take(1)
                .Select(rate => rate.CurrencyExchangeRate);
        }

        // AgencyCode is passed as it stands, so a row with no agency matches only if AgencyCodes
        // contains null. As with the summary, a row returns from SQL only if its materialization
        // date is in the range.
        var q = (await GetCollectionReportDtosAsync(new DateTime(filter.FromYear, 1, 1), new DateTime(filter.ToYear, 12, 31)))
               .Where(c => filter.AgencyCodes!.Contains(c.AgencyCode!))
               .ToList();

        // Used to pad each year out to all twelve months.
        var allMonths = Enumerable.Range(1, 12).ToList();

        List<CollectionTrendsDto>? result;


        // RevenueFlowType must have a value, since reading Value on null throws
        // InvalidOperationException. Inside each sum every row is divided by its group year's rate
        // before adding, so all months of a year share one rate.
        if (filter.RevenueFlowType.Value == RevenueFlowType.TOTAL)
            result = q.Where(c => c.CollectionDate.HasValue)
           .GroupBy(c => new { Year = ((DateTime)c.CollectionDate!).Year, Month = ((DateTime)c.CollectionDate).Month })
           .Select(g => new CollectionTrendsDto
           {
               Year = g.Key.Year.ToString(),
               Month = new DateTime(g.Key.Year, g.Key.Month, 1).ToString("MMM"),
               NumericMonth = g.Key.Month,
               CollectionAmount = g.Sum(c => c.TotalPrependedRealValue / (ratesByYear.TryGetValue(g.Key.Year, out var rate) ? rate : exchangeRates.First()))
           })
           .Distinct()
           .GroupBy(t => t.Year)
           .SelectMany(yearGroup => allMonths.Select(month =>
           {
               // Months with no collections get 0. Example: a year with rows only in March and May
               // yields twelve entries with amounts only in those two. A year with no rows at all
               // gets no entries, since padding runs per existing year group. Year is a string, so
               // the final ordering is lexical, which matches numeric order for four-digit years.
               var entry = yearGroup.FirstOrDefault(t => t.NumericMonth == month);
               return new CollectionTrendsDto
               {
                   Year = yearGroup.Key.ToString(),
                   Month = new DateTime(Convert.ToInt32(yearGroup.Key), month, 1).ToString("MMM"),
                   NumericMonth = month,
                   CollectionAmount = entry?.CollectionAmount ?? 0
               };
           }))
           .OrderBy(t => t.Year)
           .ThenBy(t => t.NumericMonth)
           .ToList();
        else if (filter.RevenueFlowType.Value == RevenueFlowType.HO)
            result = q.Where(c => c.CollectionDate.HasValue)
           .GroupBy(c => new { Year = ((DateTime)c.CollectionDate!).Year, Month = ((DateTime)c.CollectionDate).Month })
           .Select(g => new CollectionTrendsDto
           {
               Year = g.Key.Year.ToString(),
               Month = new DateTime(g.Key.Year, g.Key.Month, 1).ToString("MMM"),

               NumericMonth = g.Key.Month,
               CollectionAmount = g.Sum(c => c.PrependedRealValue / (ratesByYear.TryGetValue(g.Key.Year, out var rate) ? rate : exchangeRates.First()))
           })
           .Distinct()
           .GroupBy(t => t.Year)
           .SelectMany(yearGroup => allMonths.Select(month =>
           {
               var entry = yearGroup.FirstOrDefault(t => t.NumericMonth == month);
               return new CollectionTrendsDto
               {
                   Year = yearGroup.Key.ToString(),
                   Month = new DateTime(Convert.ToInt32(yearGroup.Key), month, 1).ToString("MMM"),
                   NumericMonth = month,
                   CollectionAmount = entry?.CollectionAmount ?? 0
               };
           }))
           .OrderBy(t => t.Year)
           .ThenBy(t => t.NumericMonth)
           .ToList();
        else //individuals
            result = q.Where(c => c.CollectionDate.HasValue)
           .GroupBy(c => new { Year = ((DateTime)c.CollectionDate!).Year, Month = ((DateTime)c.CollectionDate).Month })
           .Select(g => new CollectionTrendsDto
           {
               Year = g.Key.Year.ToString(),
               Month = new DateTime(g.Key.Year, g.Key.Month, 1).ToString("MMM"),

               NumericMonth = g.Key.Month,
               CollectionAmount = g.Sum(c => (c.PrependedRealValue + c.ParafiskalPrependedRealValue) / (ratesByYear.TryGetValue(g.Key.Year, out var rate) ? rate : exchangeRates.First()))
           })
           .Distinct()
           .GroupBy(t => t.Year)
           .SelectMany(yearGroup => allMonths.Select(month =>
           {
               var entry = yearGroup.FirstOrDefault(t => t.NumericMonth == month);
               return new CollectionTrendsDto
               {
                   Year = yearGroup.Key.ToString(),
                   Month = new DateTime(Convert.ToInt32(yearGroup.Key), month, 1).ToString("MMM"),
                   NumericMonth = month,
                   CollectionAmount = entry?.CollectionAmount ?? 0
               };
           }))
           .OrderBy(t => t.Year)
           .ThenBy(t => t.NumericMonth)
           .ToList();

        return result;
    }

    /// <summary>
    /// Spreads each fiscal year's projected revenue evenly across the months of the requested span
    /// that fall in that year; the day parts of both dates are ignored.
    /// </summary>
    public async Task<List<MonthlyRevenue>> GetBudgetYTDReportAsync(DateTime dateFrom, DateTime dateTo, string[] agencyCodes)
    {

        BudgetFilter filter = new()
        {
            AgencyCodes = agencyCodes,
            FromYear = dateFrom.Year,
            ToYear = dateTo.Year,
        };



        // Budget rows are limited to the given agencies and fiscal years; the grouping and summing
        // below are part of the query materialized by ToListAsync.
        var q = await _revenueBudgetRepo.GetFiltrableAllQAsync(filter);

        var res = await q
            .GroupBy(x => x.FiscalYear)
            .Select(g => new
            {
                Year = g.Key,
                BudgetSum = g.Sum(b => b.ProjectedRevenue)
            })
            .ToListAsync();

        // Counts months from dateFrom's month to dateTo's month inclusive. Example: November 2023
        // to February 2024 gives 1 * 12 + (2 - 11) + 1 = 4 months. If dateTo's month comes before
        // dateFrom's, the count is negative and Enumerable.Range throws
        // ArgumentOutOfRangeException.
        var months = Enumerable.Range(0, (dateTo.Year - dateFrom.Year) * 12 + (dateTo.Month - dateFrom.Month) + 1)
            .Select(i =>
            {
                // The offset is added to a zero-based month and wrapped. Example from November
                // 2023: i = 2 gives (11 + 2 - 1) % 12 + 1 = 1 and year 2023 + 12 / 12 = 2024, so
                // January 2024.
                int month = (dateFrom.Month + i - 1) % 12 + 1;
                int year = dateFrom.Year + (dateFrom.Month + i - 1) / 12;
                return new { Year = year, Month = month };
            })
            .ToList();

        // Each listed month in a budgeted year gets a twelfth of that year's sum, even when the
        // span covers only part of the year; a span year with no budget rows yields no months. The
        // label is the current culture's abbreviated month name followed by the year.
        var result = res.Select(tr =>
            months.Where(m => m.Year == tr.Year).Select(m => new MonthlyRevenue
            {
                Year = tr.Year,
                Amount = tr.BudgetSum / 12,
                Month = CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(m.Month) + " " + m.Year
            }
                ).ToList()).SelectMany(x => x).ToList();

        return result;
    }

    /// <summary>
    /// Runs the report query on a new connection and returns every row as a list. Date parameters
    /// and the WHERE clause are added only when both from and to are set; otherwise all payments
    /// are read.
    /// </summary>
    private async Task<List<CollectionReportDto>> GetCollectionReportDtosAsync(DateTime? from = null, DateTime? to = null)
    {
        try
        {
            // The using declaration closes the connection when the method returns, after the rows
            // have been read and post-processed.
            using var connection = new SqlConnection(_conn);
            connection.Open();

            // Create a list of already defined SQL parameters
            var sqlParameters = new List<SqlParameter>();

            // CollectionDate between from and to
            if (from.HasValue && to.HasValue)
            {
                sqlParameters.Add(new SqlParameter
                {
                    ParameterName = "@From",
                    DbType = DbType.DateTime2,
                    Value = from
                });
                sqlParameters.Add(new SqlParameter
                {
                    ParameterName = "@To",
                    DbType = DbType.DateTime2,
                    Value = to
                });
            }

            // Convert to Dapper's SqlMapper.DynamicParameters
            var dapperParameters = new DynamicParameters();
            // Copies name, value and DbType into Dapper's parameter bag, so @From and @To keep
            // their DateTime2 type.
            foreach (var param in sqlParameters)
            {
                dapperParameters.Add(param.ParameterName, param.Value, param.DbType);
            }

            // ---------------------------------- START SQL ----------------------------------------------

            var sql = @"
        SELECT 
            cp.Id AS PaymentId, 
            cp.CollectionDate AS [CollectionDate],
            cp.ReferenceNumber AS PaymentReferenceNumber, 
            cp.ManualReferenceNumber AS PaymentManualReferenceNumber,
            cp.DescriptionMakeUp AS PaymentDescription,
            cp.SubmitterName AS PaymentSubmitterName,

            COALESCE(mt.Id, MineAllocatedTax.Id) AS MyTaxId,
            COALESCE(mt.ReferenceNumber, MineAllocatedTax.ReferenceNumber) AS MyTaxReferenceNumber,
            COALESCE(mt.MaterializationDate, MineAllocatedTax.MaterializationDate) AS MaterializationDate,
            COALESCE(mt.DueAmount, MineAllocatedTax.TaxAmount) AS DueAmount,
            COALESCE(mt.IsMine, MineAllocatedTax.IsMine) AS IsMine,
            COALESCE(mt.OfficeCodeId, MineAllocatedTax.OfficeCodeId) AS OfficeCodeId,

            sd.NetoSatnica, 

            p.Name AS PayeerName,
            p.Id AS PayeerId, 
            d.Code AS DeclarationCode, 
            r.Name AS RevenueCodeName, 
            r.Code AS RevenueCode, 
            cur.ISO4217Code AS Currency, 
            o.Name AS POFName, 
            o.Code AS OfficeCode, 
            a.Name AS AgencyName, 
            a.Code AS AgencyCode, 
            a.CustomsRegionCode AS AgencyCustomsRegionCode, 
            a.SortOrder AS AgencySortOrder,

            ce.CurrencyExchangeRate,
            ce.Month as ExchangeRateMonth,
            ce.Year as ExchangeRateYear,

            db.ShareProposed AS ShareProposed, 
            db.DistributionCode, 

            cp.PaymentCalculation as PaymentCalculationJson 
        FROM 
            Collections.CollectionPayment cp 
        INNER JOIN 
            Referential.Officers p ON cp.OfficerPayerId = p.Id 
        INNER JOIN 
            Referential.Currencies cur ON cp.CurrencyPaymentId = cur.Id 
        INNER JOIN 
            Collections.CollectionPaymentSummary sd ON cp.PaymentSummaryId = sd.Id 
        LEFT JOIN 
            TaxAssistance.MyTax_MyTax mt ON cp.Id = mt.CollectionPaymentId 
        LEFT JOIN 
            Budgets.AllocatedTax_MyTax_Mine MineAllocatedTax ON mt.Id = MineAllocatedTax.Id 
        LEFT JOIN 
            Referential.Taxation_Offices o ON mt.OfficeCodeId = o.Id 
        LEFT JOIN 
            Referential.Taxation_Agencies a ON a.Id = o.AgencyId 
        LEFT JOIN 
            Referential.Taxation_DeclarationTypes d ON d.Code = mt.TaxPayerTypeCode 
        LEFT JOIN 
            Referential.Taxation_RevenueTypes r ON r.Id = mt.RevenueTypeId 
        LEFT JOIN 
            Budgets.DistributionOffice_Budget db ON mt.Id = db.MyTaxId 
        LEFT JOIN 
            Referential.CurrencyExchangeRates ce on MONTH(cp.CollectionDate) = ce.Month AND YEAR(cp.CollectionDate) = ce.Year";


            // Add WHERE clause if filtering is needed
            if (from.HasValue && to.HasValue)
            {
                // BETWEEN includes both ends, so with a midnight To value, materialization times
                // later that day fall outside. The left joins keep payments with no tax record,
                // leaving agency and office fields null, and a payment matching several budget
                // distribution or exchange-rate rows comes back once per match.
                sql += @" WHERE 
                COALESCE(mt.MaterializationDate, MineAllocatedTax.MaterializationDate) BETWEEN @From AND @To";
            }
            // ---------------------------------- END SQL ----------------------------------------------

            var data = (await connection.QueryAsync<CollectionReportDto>(sql, dapperParameters)).AsQueryable();

            // Iterate over the results and deserialize JSON properties

            foreach (var item in data)
            {
                // Dapper buffers results by default, so this loop works on rows already in memory.
                // Blank or whitespace JSON leaves PaymentCalculation untouched.
                if (!string.IsNullOrWhiteSpace(item.PaymentCalculationJson))
                {
                    item.PaymentCalculation = JsonConvert.DeserializeObject<PaymentCalculation>(item.PaymentCalculationJson);
                    // Clears the raw text once parsed so only the deserialized object is carried
                    // onward.
                    item.PaymentCalculationJson = null;
                }
            }

            return data.Select(d => d!)!.ToList()!;
        }
        catch (Exception ex)
        {
            throw;
        }

    }
}
