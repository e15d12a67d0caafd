/*
 * Computes withholding aggregates: an overall summary of count, total withheld and average
 * compliance; totals per return type; and monthly payment totals. Each method puts the dates and
 * agency codes into a WTHFilter and the agency locations into a TaxPayerArchiveFilter. It then
 * reads from the first available of three sources. If the _withholdingReturnCaches table has any
 * row, FilterTableCacheResult is used. Otherwise the entry stored under cacheGKey in _cacheService
 * is filtered in memory by FilterCacheResult. If that entry is also absent, AllWithHoldinRecords
 * is queried. The same aggregation runs on whichever source was chosen.
 */
using Microsoft.EntityFrameworkCore;
using MIS.Application.Abstractions.Caching;
using MIS.Domain.CacheDBStrategy.WithholdingReturn;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.WithholdingReturn;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MIS.Infrastructure.Repositories
{
    public partial class WithholdingReturnRepository: IWithholdingReturnRepository
    {
        /// <summary>
        /// Returns the record count, the sum of AmountWithHeld and the mean per-record compliance
        /// percentage for the filtered withholding returns.
        /// </summary>
        public async Task<WithholdingSummaryDto> GetWhtSummaryAsync(DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
        {


            var taxPayerArchiveFilter = new TaxPayerArchiveFilter
            {
                AgencyLocations = agencyLocations
            };
            var filter = new WTHFilter
            {
                AgencyCodes = agencyCodes,
                StartDate = startDate,
                EndDate = endDate,
            };
            // Only the existence of a row matters here, and the row itself is not used. A
            // non-empty table wins over the key-value cache, so stale rows there would hide newer
            // cached data.
            var whtCacheExist = await _withholdingReturnCaches.FirstOrDefaultAsync();
            if (whtCacheExist == null)
            {
                // A null result is treated as a missing key and sends control to the direct record
                // query below.
                var CachesWTH = await _cacheService.GetAsync<IEnumerable<WithholdingReturnDto>?>(cacheGKey);

                if (CachesWTH is null)
                {
                    // Materializing once lets Count, Sum and Average walk the same in-memory list
                    // instead of each re-running the query.
                    var cashFlow = (await AllWithHoldinRecords(filter, taxPayerArchiveFilter)).ToList();
                    var count = cashFlow.Count();
                    // Sum over nullable decimals skips nulls and yields 0 for an empty list, so
                    // the cast in the result never meets a null total.
                    var totalAmount = cashFlow.Sum(w => w.AmountWithHeld);

                    // Compliance is the plain average of per-record percentages, not total
                    // withheld over total expected. For example, records of 30 of 120 and 50 of 50
                    // give (25 + 100) / 2 = 62.5. An empty set short-circuits to 0 and skips
                    // Average on no elements.
                    decimal? compliancePercentage = cashFlow.Count != 0 ? cashFlow.Average(r =>
                     {
                         int decimalPlaced = 100;
                         decimal? finalResult;
                         // Records whose expected amount is zero, negative or null return 0. That
                         // lowers the average, because they still count in its denominator.
                         if (r.ExpectedAmountWithHeld > 0)
                         {
                             // Multiplying by 100 before dividing gives a percentage, so 30 * 100
                             // / 120 = 25. A null AmountWithHeld makes the result null, and
                             // Average over decimal? ignores nulls, so such a record leaves the
                             // mean unchanged.
                             finalResult = (r.AmountWithHeld * decimalPlaced) / r.ExpectedAmountWithHeld;
                             return finalResult;

                         }
                         return 0;

                     }) : 0;
                    return new WithholdingSummaryDto
                    {
                        TotalWithholdingCount = count,
                        TotalWithholdingAmount = (decimal)totalAmount,
                        ComplianceRate = (decimal)compliancePercentage
                    };

                }
                else
                {

                    // The cached list is wrapped as an in-memory queryable. Count, Sum and Average
                    // below each enumerate the filtered sequence separately.
                    var wth = FilterCacheResult(CachesWTH.AsQueryable(), filter, taxPayerArchiveFilter);
                    var count = wth.Count();
                    var totalAmount = wth.Sum(w => w.AmountWithHeld);

                    decimal? compliancePercentage = wth.Count() != 0 ? wth.Average(r =>
                    {
                        int decimalPlaced = 100;
                        decimal? finalResult;
                        if (r.ExpectedAmountWithHeld > 0)
                        {
                            finalResult = (r.AmountWithHeld * decimalPlaced) / r.ExpectedAmountWithHeld;
                            return finalResult;

                        }
                        return 0;

                    }) : 0;
                    return new WithholdingSummaryDto
                    {
                        TotalWithholdingCount = count,
                        TotalWithholdingAmount = (decimal)totalAmount,
                        ComplianceRate = (decimal)compliancePercentage
                    };

                }

            }

            // Reached only when the cache table holds at least one row. The aggregation matches
            // the two branches above.
            var cashFlowCaches = await FilterTableCacheResult(filter, taxPayerArchiveFilter);
            var countCache = cashFlowCaches.Count();
            var totalAmountCache = cashFlowCaches.Sum(w => w.AmountWithHeld);

            decimal? compliancePercentageCache = cashFlowCaches.Count() != 0 ? cashFlowCaches.Average(r =>
            {
                int decimalPlaced = 100;
                decimal? finalResult;
                if (r.ExpectedAmountWithHeld > 0)
                {
                    finalResult = (r.AmountWithHeld * decimalPlaced) / r.ExpectedAmountWithHeld;
                    return finalResult;

                }
                return 0;

            }) : 0;
            return new WithholdingSummaryDto
            {
                TotalWithholdingCount = countCache,
                TotalWithholdingAmount = (decimal)totalAmountCache,
                ComplianceRate = (decimal)compliancePercentageCache
            };
        }
        /// <summary>
        /// Returns one entry per distinct TypeOfReturn, with the total amount withheld and the
        /// number of returns, using the same three-way source choice as the summary.
        /// </summary>
        public async Task<IEnumerable<WithholdingCategoryDto>> GetWhtCategoriesAsync(DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
        {
            var taxPayerArchiveFilter = new TaxPayerArchiveFilter
            {
                AgencyLocations = agencyLocations
            };
            var filter = new WTHFilter
            {
                AgencyCodes = agencyCodes,
                StartDate = startDate,
                EndDate = endDate,
            };
            var whtCacheExist = await _withholdingReturnCaches.FirstOrDefaultAsync();
            if (whtCacheExist == null)
            {
                var CachesWTH = await _cacheService.GetAsync<IEnumerable<WithholdingReturnDto>?>(cacheGKey);

                if (CachesWTH is null)
                {
                    // Each group's total uses AmountWithHeld.Value, so a record with a null amount
                    // throws rather than adding 0.
                    var wht = await AllWithHoldinRecords(filter, taxPayerArchiveFilter);
                    // Group by TypeOfReturn and map to DTO
                    return wht
                        .GroupBy(w => w.TypeOfReturn)
                        .Select(g => new WithholdingCategoryDto
                        {
                            TypeOfReturn = g.Key,
                            TotalAmountWithHeld = g.Sum(w => w.AmountWithHeld!.Value),
                            TotalCount = g.Count()
                        })
                        .ToList();

                }
                else
                {
                    // Filters the cached list in memory with the same filters before grouping.
                    var wht = FilterCacheResult(CachesWTH.AsQueryable(), filter, taxPayerArchiveFilter);

                    // Group by TypeOfReturn and map to DTO
                    return wht
                        .GroupBy(w => w.TypeOfReturn)
                        .Select(g => new WithholdingCategoryDto
                        {
                            TypeOfReturn = g.Key,
                            TotalAmountWithHeld = g.Sum(w => w.AmountWithHeld!.Value),
                            TotalCount = g.Count()
                        })
                        .ToList();
                }

            }
            // Table-backed source, used whenever _withholdingReturnCaches has data.
            var wthCaches = await FilterTableCacheResult(filter, taxPayerArchiveFilter);

            // Group by TypeOfReturn and map to DTO
            return wthCaches
                .GroupBy(w => w.TypeOfReturn)
                .Select(g => new WithholdingCategoryDto
                {
                    TypeOfReturn = g.Key,
                    TotalAmountWithHeld = g.Sum(w => w.AmountWithHeld!.Value),
                    TotalCount = g.Count()
                })
                .ToList();
        }
        /// <summary>
        /// Returns total AmountPaid per calendar month of CreatedOn, in ascending month order,
        /// using the same three-way source choice.
        /// </summary>
        public async Task<IEnumerable<PaymentHistoryDto>> GetPaymentHistoryAsync(DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
        {
            var taxPayerArchiveFilter = new TaxPayerArchiveFilter
            {
                AgencyLocations = agencyLocations
            };
            var filter = new WTHFilter
            {
                AgencyCodes = agencyCodes,
                StartDate = startDate,
                EndDate = endDate,
            };
            var whtCacheExist = await _withholdingReturnCaches.FirstOrDefaultAsync();
            if (whtCacheExist == null)
            {
                var CachesWTH = await _cacheService.GetAsync<IEnumerable<WithholdingReturnDto>?>(cacheGKey);

                if (CachesWTH is null)
                {
                    // Grouped by year and month of CreatedOn. A record dated the 17th of a month
                    // falls into the bucket whose PaymentDate is day 1 of that month and year.
                    // Null AmountPaid adds 0.
                    var returns = (await AllWithHoldinRecords(filter, taxPayerArchiveFilter)).ToList();
                    return returns
                        .GroupBy(w => new { w.CreatedOn!.Value.Year, w.CreatedOn.Value.Month })
                        .Select(g => new PaymentHistoryDto
                        {
                            PaymentDate = new DateTime(g.Key.Year, g.Key.Month, 1),
                            AmountPaid = g.Sum(w => w.AmountPaid ?? 0)
                        })
                        .OrderBy(dto => dto.PaymentDate)
                        .ToList();
                }
                else
                {
                    // Same monthly bucketing, applied to the in-memory filtered cache. Months with
                    // no records produce no entry, so the series can have gaps.
                    var returns = FilterCacheResult(CachesWTH.AsQueryable(), filter, taxPayerArchiveFilter);
                    return returns
                        .GroupBy(w => new { w.CreatedOn!.Value.Year, w.CreatedOn.Value.Month })
                        .Select(g => new PaymentHistoryDto
                        {
                            PaymentDate = new DateTime(g.Key.Year, g.Key.Month, 1),
                            AmountPaid = g.Sum(w => w.AmountPaid ?? 0)
                        })
                        .OrderBy(dto => dto.PaymentDate)
                        .ToList();
                }

            }

            // Table-backed source. OrderBy runs after grouping, so output order depends only on
            // the month key and not on the source order.
            var returnsCache = await FilterTableCacheResult(filter, taxPayerArchiveFilter);
            // Group by year and month, then map to DTO
            return returnsCache
                .GroupBy(w => new { w.CreatedOn!.Value.Year, w.CreatedOn.Value.Month })
                .Select(g => new PaymentHistoryDto
                {
                    PaymentDate = new DateTime(g.Key.Year, g.Key.Month, 1),
                    AmountPaid = g.Sum(w => w.AmountPaid ?? 0)
                })
                .OrderBy(dto => dto.PaymentDate)
                .ToList();
        }
    }
}
