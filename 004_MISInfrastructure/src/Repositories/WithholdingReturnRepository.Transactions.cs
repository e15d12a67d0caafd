/*
 * Reads withholding-tax return records for reports, either as totals per revenue office or as row
 * lists filtered by agency, location, date range, tax agent or revenue office. Each query method
 * picks its source in the same order. When the _withholdingReturnCaches table holds no row, it
 * reads the list stored under cacheGKey through _cacheService and filters it in memory with
 * FilterCacheResult. If that key is also empty, it falls back to AllWithHoldinRecords. When the
 * table has rows, FilterTableCacheResult queries the table instead. Filters are split between a
 * WTHFilter for return fields and a TaxPayerArchiveFilter for taxpayer-archive fields, and both go
 * to whichever source is chosen.
 */
using Microsoft.EntityFrameworkCore;
using System.Text.Json;
using MIS.Application.Abstractions.Caching;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.WithholdingReturn;
using MIS.Domain.Abstractions;
using MIS.Domain.CacheDBStrategy.WithholdingReturn;

namespace MIS.Infrastructure.Repositories
{
    public partial class WithholdingReturnRepository : IWithholdingReturnRepository
    {
        /// <summary>
        /// Returns one summary per revenue office with the number of returns and the total amount
        /// withheld. The same grouping and projection are written out in all three source branches,
        /// so a change to the summary shape must be made in each of them.
        /// </summary>
        public async Task<IEnumerable<WithholdingSummaryTransactionDto>> GetWhtTransactionsByRevenueOfficeAsync(DateTime? startDate,
         DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
        {
            // Agency locations are matched against the taxpayer archive, so they travel in a
            // separate filter from the agency codes and dates.
            var taxPayerArchiveFilter = new TaxPayerArchiveFilter { AgencyLocations = agencyLocations };
            var filter = new WTHFilter
            {
                AgencyCodes = agencyCodes,
                StartDate = startDate,
                EndDate = endDate,
            };
            // Only tests whether the cache table is empty; the row it returns is not otherwise
            // used. An empty table sends the query to the distributed cache instead.
            if(await _withholdingReturnCaches.FirstOrDefaultAsync() == null)
            {
                // A null result means nothing is stored under cacheGKey, which leads to the full
                // record load below.
                var cacheResult = await _cacheService.GetAsync<IEnumerable<WithholdingReturnDto>>(cacheGKey);
                if(cacheResult == null)
                {
                    var cacheResultTable = await AllWithHoldinRecords(filter, taxPayerArchiveFilter);
                    // Rows are grouped by RevenueOfficeId, and rows with a null id form their own
                    // group. That group is reported under headquarterRevenuneOfficeId, and under
                    // headquaterName when its first row has no name. A null AmountWithHeld still
                    // counts toward WithholdingCount but adds 0: rows for office 3 withholding
                    // 100, null and 50 give a count of 3 and an amount of 150. The name is taken
                    // from the group's first row, which every group has.
                    return cacheResultTable
                     .GroupBy(a => new { a.RevenueOfficeId })
                     .Select(g => new WithholdingSummaryTransactionDto
                     {
                         RevenueOfficeId = g.Key.RevenueOfficeId.HasValue ? g.Key.RevenueOfficeId.Value : headquarterRevenuneOfficeId,
                         RevenueOfficeName = g.FirstOrDefault()!.RevenueOfficeName ?? headquaterName,
                         WithholdingCount = g.Count(),
                         WithholdingAmount = g.Sum(x => x.AmountWithHeld == null ? 0 : x.AmountWithHeld.Value),
                     })
                     .ToList();
                }
                // The cached list is wrapped as an IQueryable so that FilterCacheResult can apply
                // the same filters in memory.
                var queryable = cacheResult.AsQueryable();
                var cacheResultWrh = FilterCacheResult(queryable, filter, taxPayerArchiveFilter);
                return cacheResultWrh
                .GroupBy(a => new { a.RevenueOfficeId })
                .Select(g => new WithholdingSummaryTransactionDto
                {
                    RevenueOfficeId = g.Key.RevenueOfficeId.HasValue ? g.Key.RevenueOfficeId.Value : headquarterRevenuneOfficeId,
                    RevenueOfficeName = g.FirstOrDefault()!.RevenueOfficeName ?? headquaterName,
                    WithholdingCount = g.Count(),
                    WithholdingAmount = g.Sum(x => x.AmountWithHeld == null ? 0 : x.AmountWithHeld.Value),
                })
                .ToList();
            }
            // With rows in the cache table, filtering runs against that table, and the grouped
            // totals are built from the rows it returns.
            var cacheResultsWrh = await FilterTableCacheResult(filter, taxPayerArchiveFilter);
            return cacheResultsWrh
            .GroupBy(a => new { a.RevenueOfficeId })
            .Select(g => new WithholdingSummaryTransactionDto
            {
                RevenueOfficeId = g.Key.RevenueOfficeId.HasValue ? g.Key.RevenueOfficeId.Value : headquarterRevenuneOfficeId,
                RevenueOfficeName = g.FirstOrDefault()!.RevenueOfficeName ?? headquaterName,
                WithholdingCount = g.Count(),
                WithholdingAmount = g.Sum(x => x.AmountWithHeld == null ? 0 : x.AmountWithHeld.Value),
            })
            .ToList();
        }

        /// <summary>
        /// Uses the same source selection as the summary method but returns the matching rows
        /// without aggregating them, narrowed to one tax agent through TaxAgentUtin.
        /// </summary>
        public async Task<IEnumerable<WithholdingReturnDto>> GetWhtByTaxAgentAsync(string AgentUtin, DateTime? startDate,
        DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
        {
            var taxPayerArchiveFilter = new TaxPayerArchiveFilter { AgencyLocations = agencyLocations };
           var filter = new WTHFilter
            {
                TaxAgentUtin = AgentUtin,
                AgencyCodes = agencyCodes,
                StartDate = startDate,
                EndDate = endDate,
            };
            if (await _withholdingReturnCaches.FirstOrDefaultAsync() == null)
            {
                // The interpolated string is just cacheGKey, so this reads the same cache entry as
                // the other methods.
                var cacheResult = await _cacheService.GetAsync<IEnumerable<WithholdingReturnDto>> ($"{cacheGKey}");
                if (cacheResult == null)
                {                    
                    // The fallback records are returned as AllWithHoldinRecords produces them,
                    // with no further mapping.
                    return await AllWithHoldinRecords(filter, taxPayerArchiveFilter); 
                }
                var queryable = cacheResult.AsQueryable();
                // ToList runs the in-memory filter here, so the caller receives a materialised
                // list rather than a deferred query.
                return FilterCacheResult(queryable, filter, taxPayerArchiveFilter).ToList();
            }
            // Table rows come back in their stored shape and are mapped to DTOs below.
            var cacheResults = await FilterTableCacheResult(filter, taxPayerArchiveFilter);
             // Each table row is copied field by field into a WithholdingReturnDto. Id and MonthId
             // are read through the null-forgiving operator, so a row with either value unset
             // throws during this mapping.
             return cacheResults.Select(e => new WithholdingReturnDto
            {
                //Taxpayer Infromation
                RevenueOfficeId = e.RevenueOfficeId,
                RevenueOfficeName = e.RevenueOfficeName,
                
                //Agency Information
                AgencyCode = e.AgencyCode,
                AgencyName = e.AgencyName,
                //Default Columns
                WithholdingReturnId = e.Id!.Value,
                NameOfContractor = e.NameOfContractor,
                AddressOfBusinessOutfit = e.AddressOfBusinessOutfit,
                NatureOfContract = e.NatureOfContract,
                ContractSum = e.ContractSum,
                AmountWithHeld = e.AmountWithHeld,
                CreatedBy = e.CreatedBy,
                CreatedOn = e.CreatedOn,
                InstitutionId = e.InstitutionId,
                IsDeleted = e.IsDeleted,
                PeriodId = e.PeriodId,
                ReturnType = e.ReturnType,
                TaxAgentReferenceNumber = e.TaxAgentReferenceNumber,
                TaxAgentUtin = e.TaxAgentUtin,
                TaxYear = e.TaxYear,
                MonthId = e.MonthId!.Value,
                MonthsMonthId = e.MonthsMonthId,
                TypeOfReturn = e.TypeOfReturn,
                WhtTransReferenceNumber = e.WhtTransReferenceNumber,
                ReturnFileName = e.ReturnFileName,
                ReturnFilePath = e.ReturnFilePath,
                ExpectedAmountWithHeld = e.ExpectedAmountWithHeld,
                AmountPaid = e.AmountPaid,
                AmountPaidOn = e.AmountPaidOn,
                WorkedOn = e.WorkedOn,

            }).ToList();          
        }

        /// <summary>
        /// Looks up one return by primary key and maps it to a DTO, or returns null when no row has
        /// that key. The id arrives as a string and is parsed with Convert.ToInt64, so non-numeric
        /// text throws FormatException. The parsed value is wrapped in WithholdingReturnsId because
        /// FindAsync matches on the entity's typed key.
        /// </summary>
        public async Task<WithholdingReturnDto?> GetWithholdingReturnByIdAsync(string withholdingReturnId)
        {
            var e = await _withHoldingReturns.FindAsync(new WithholdingReturnsId(Convert.ToInt64(withholdingReturnId)));
            if(e == null) return null;
            // This mapping carries PercentOfTaxWithHeld but no revenue office or agency fields,
            // unlike the list queries. A null MonthId throws here as well.
            return new WithholdingReturnDto
            {
                WithholdingReturnId = e.Id.Value,
                NameOfContractor = e.NameOfContractor,
                AddressOfBusinessOutfit = e.AddressOfBusinessOutfit,
                NatureOfContract = e.NatureOfContract,
                ContractSum = e.ContractSum,
                AmountWithHeld = e.AmountWithHeld,
                PercentOfTaxWithHeld = e.PercentOfTaxWithHeld,
                CreatedBy = e.CreatedBy,
                CreatedOn = e.CreatedOn,
                InstitutionId = e.InstitutionId,
                IsDeleted = e.IsDeleted,
                PeriodId = e.PeriodId,
                ReturnType = e.ReturnType,
                TaxAgentReferenceNumber = e.TaxAgentReferenceNumber,
                TaxAgentUtin = e.TaxAgentUtin,
                TaxYear = e.TaxYear,
                MonthId = e.MonthId!.Value,
                MonthsMonthId = e.MonthsMonthId,
                TypeOfReturn = e.TypeOfReturn,
                WhtTransReferenceNumber = e.WhtTransReferenceNumber,
                ReturnFileName = e.ReturnFileName,
                ReturnFilePath = e.ReturnFilePath,
                ExpectedAmountWithHeld = e.ExpectedAmountWithHeld,
                AmountPaid = e.AmountPaid,
                AmountPaidOn = e.AmountPaidOn,
                WorkedOn = e.WorkedOn
            };
        }

        /// <summary>
        /// Lists the rows for a single revenue office, using the same three-way source selection as
        /// the other query methods.
        /// </summary>
        public async Task<IEnumerable<WithholdingReturnDto>> GetWhtTransactionsByRevenueOfficeIdAsync(int? revenueOfficeId,
         DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
        {
            // The revenue office is matched through the taxpayer archive filter, not through
            // WTHFilter, alongside the agency locations.
            var taxPayerArchiveFilter = new TaxPayerArchiveFilter { RevenueOfficeId = revenueOfficeId, AgencyLocations = agencyLocations  };
            var filter = new WTHFilter
            {
                AgencyCodes = agencyCodes,
                StartDate = startDate,
                EndDate = endDate,
            };
            // An empty cache table again routes the query to the distributed cache entry.
            if (await _withholdingReturnCaches.FirstOrDefaultAsync() == null)
            {
                var cacheResult = await _cacheService.GetAsync<IEnumerable<WithholdingReturnDto>>(cacheGKey);
                if (cacheResult == null)
                {                    
                    // With no cached entry, every record matching both filters is loaded and
                    // returned as produced.
                    return await AllWithHoldinRecords(filter, taxPayerArchiveFilter); 
                }
                var queryable = cacheResult.AsQueryable();
                // The cached list is filtered in memory and materialised before it is returned.
                return FilterCacheResult(queryable, filter, taxPayerArchiveFilter).ToList();
            }
            var cacheResults = await FilterTableCacheResult(filter, taxPayerArchiveFilter);
            // Table rows are mapped with the same field list as GetWhtByTaxAgentAsync, so a change
            // to the DTO shape must be made in both places.
            return cacheResults.Select(e => new WithholdingReturnDto
            {
                //Taxpayer Infromation
                RevenueOfficeId = e.RevenueOfficeId,
                RevenueOfficeName = e.RevenueOfficeName,
                //Agency Information
                AgencyCode = e.AgencyCode,
                AgencyName = e.AgencyName,
                //Default Columns
                WithholdingReturnId = e.Id!.Value,
                NameOfContractor = e.NameOfContractor,
                AddressOfBusinessOutfit = e.AddressOfBusinessOutfit,
                NatureOfContract = e.NatureOfContract,
                ContractSum = e.ContractSum,
                AmountWithHeld = e.AmountWithHeld,
                CreatedBy = e.CreatedBy,
                CreatedOn = e.CreatedOn,
                InstitutionId = e.InstitutionId,
                IsDeleted = e.IsDeleted,
                PeriodId = e.PeriodId,
                ReturnType = e.ReturnType,
                TaxAgentReferenceNumber = e.TaxAgentReferenceNumber,
                TaxAgentUtin = e.TaxAgentUtin,
                TaxYear = e.TaxYear,
                MonthId = e.MonthId!.Value,
                MonthsMonthId = e.MonthsMonthId,
                TypeOfReturn = e.TypeOfReturn,
                WhtTransReferenceNumber = e.WhtTransReferenceNumber,
                ReturnFileName = e.ReturnFileName,
                ReturnFilePath = e.ReturnFilePath,
                ExpectedAmountWithHeld = e.ExpectedAmountWithHeld,
                AmountPaid = e.AmountPaid,
                AmountPaidOn = e.AmountPaidOn,
                WorkedOn = e.WorkedOn,

            }).ToList();        
        }      
    }
}
