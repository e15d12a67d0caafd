/*
 * Reads withholding tax returns, and per-office totals of them, from one of three sources chosen
 * in a fixed order on every call. If the cache table holds any row, FilterTableCacheResult
 * supplies the rows. Otherwise a list stored in the cache service under cacheGKey is filtered in
 * memory by FilterCacheResult. Only when that key is also empty does AllWithHoldinRecords query
 * the records directly. Each public method builds a WTHFilter and a TaxPayerArchiveFilter from its
 * arguments and passes the same pair to whichever source answers, and none of them writes its
 * results back into either cache.
 */
using Microsoft.EntityFrameworkCore;
using MIS.Application.Abstractions.Caching;
using MIS.Domain.CacheDBStrategy.WithholdingReturn;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.WithholdingReturn;
using System.Linq.Expressions;

namespace MIS.Infrastructure.Repositories;
public partial class WithholdingReturnRepository : IWithholdingReturnRepository
{
    /// <summary>
    /// Returns the returns matching both filters as DTOs. On the direct-query path it also fills
    /// revenue office and LGA fields by matching each return's TaxAgentUtin against taxpayer
    /// archives that pass both lookups.
    /// </summary>
    public async Task<IEnumerable<WithholdingReturnDto>> WithholdingsAsync(TaxPayerArchiveFilter taxPayerArchiveFilter, WTHFilter filter)
    {
        // A single row in the cache table is enough to send the call to the table path; the table
        // is only probed here, not loaded.
        if (await _withholdingReturnCaches.FirstOrDefaultAsync() == null)
        {
            // A null result means nothing is stored under cacheGKey, so the records have to be
            // built from the source.
            var gCached = await _cacheService.GetAsync<IEnumerable<WithholdingReturnDto>>(cacheGKey);

            if (gCached == null)
            {
                // These are the archives the caller's archive filter admits; the false flag is
                // passed through unchanged.
                var _regArchive = (await _taxpayerPayerRegArchives.GetFilteredTaxPayerArchivesAsync(taxPayerArchiveFilter, false)).ToList();
                // AllWithHoldinRecords returns a task. Its .Result waits for the task, and reading
                // .Result again at the projection returns the same completed list rather than
                // running the query a second time.
                var query = AllWithHoldinRecords(filter, taxPayerArchiveFilter);
                // The HashSet removes repeated agent UTINs, so an agent with many returns is
                // requested once.
                var agentUtins = query.Result.Select(x => x.TaxAgentUtin).ToHashSet();

                // Fetches the archives of the agents who filed the matching returns.
                var taxPayers = await _taxpayerPayerRegArchives.GetRelevantTaxPayersArchivesAsync(new TaxPayerArchiveFilter { AgentUtins = agentUtins });

                // Keeps archives found in both lists, compared by Id. For example, if the filter
                // admits ids a, b and c and the agents map to b, c and d, the result is b and c.
                // The nested Any makes the cost grow with the product of the two list sizes.
                var intersectResults = _regArchive.Where(archive1 => taxPayers.Any(archive2 => archive2.Id == archive1.Id)).ToList();

                // Archives with a blank office name are dropped, so their returns come back with
                // null office and LGA fields. ToDictionary throws ArgumentException if two kept
                // archives share an Id value, so the intersection must be unique by Id.
                var revenueOffices = intersectResults
                                       .Where(x => !string.IsNullOrEmpty(x.RevenueOfficeName))
                                       .ToDictionary(k => k.Id.Value, v => new MyOffice
                                       {
                                           Id = v.RevenueOfficeId,
                                           Name = v.RevenueOfficeName.Trim(),
                                           LgaID = v.LgaId,
                                           LgaName = v.LgaName
                                       });

                // Each office field is looked up by the return's TaxAgentUtin. A null UTIN is
                // replaced by "~" because ContainsKey throws on a null key. A UTIN with no
                // matching key yields null in all four office fields. FiscalPeriodId and
                // PercentOfTaxWithHeld are not set on this path.
                var ret = query.Result.Select(w => new WithholdingReturnDto
                {
                    RevenueOfficeId = revenueOffices.ContainsKey(w.TaxAgentUtin ?? "~") ? revenueOffices[w.TaxAgentUtin ?? "~"].Id : null,
                    RevenueOfficeName = revenueOffices.ContainsKey(w.TaxAgentUtin ?? "~") ? revenueOffices[w.TaxAgentUtin ?? "~"].Name : null,
                    LgaId = revenueOffices.ContainsKey(w.TaxAgentUtin ?? "~") ? revenueOffices[w.TaxAgentUtin ?? "~"].LgaID : null,
                    LgaName = revenueOffices.ContainsKey(w.TaxAgentUtin ?? "~") ? revenueOffices[w.TaxAgentUtin ?? "~"].LgaName : null,
                    AgencyCode = w.AgencyCode,
                    AgencyName = w.AgencyName,
                    WithholdingReturnId = w.WithholdingReturnId,
                    NameOfContractor = w.NameOfContractor,
                    AddressOfBusinessOutfit = w.AddressOfBusinessOutfit,
                    NatureOfContract = w.NatureOfContract,
                    ContractSum = w.ContractSum,
                    AmountWithHeld = w.AmountWithHeld,
                    CreatedBy = w.CreatedBy,
                    CreatedOn = w.CreatedOn,
                    InstitutionId = w.InstitutionId,
                    IsDeleted = w.IsDeleted,
                    PeriodId = w.PeriodId,
                    ReturnType = w.ReturnType,
                    TaxAgentReferenceNumber = w.TaxAgentReferenceNumber,
                    TaxAgentUtin = w.TaxAgentUtin,
                    TaxYear = w.TaxYear,
                    MonthId = w.MonthId,
                    MonthsMonthId = w.MonthsMonthId,
                    TypeOfReturn = w.TypeOfReturn,
                    WhtTransReferenceNumber = w.WhtTransReferenceNumber,
                    ReturnFileName = w.ReturnFileName,
                    ReturnFilePath = w.ReturnFilePath,
                    ExpectedAmountWithHeld = w.ExpectedAmountWithHeld,
                    AmountPaid = w.AmountPaid,
                    AmountPaidOn = w.AmountPaidOn,
                    WorkedOn = w.WorkedOn
                }).ToList();

                // The records built here are returned without being stored under cacheGKey.
                return ret;
            }
            else
            {
                // The cached list is narrowed in memory by the same two filters, and its office
                // fields are whatever was stored with the cached entries.
                var ret = FilterCacheResult(gCached.AsQueryable(), filter, taxPayerArchiveFilter).ToList();
                return ret;
            }
        }
        else
        {
            // Rows from the cache table, already narrowed by both filters.
            var c = await FilterTableCacheResult(filter, taxPayerArchiveFilter);

            return c.Select(e =>
            {
                // Copies one cached row into a DTO. The Id!.Value read and the (int)MonthId! cast
                // fail with an exception when the row's Id or MonthId is null, so every cached row
                // is expected to carry both.
                return new WithholdingReturnDto
                {
                    RevenueOfficeId = e.RevenueOfficeId,
                    RevenueOfficeName = e.RevenueOfficeName,
                    FiscalPeriodId = e.FiscalPeriodId,
                    LgaId = e.LgaId,
                    LgaName = e.LgaName,
                    PercentOfTaxWithHeld = e.PercentOfTaxWithHeld,
                    AgencyCode = e.AgencyCode,
                    AgencyName = e.AgencyName,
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
                    MonthId = (int)e.MonthId!,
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
            }).ToList();

        }
    }

    /// <summary>
    /// Totals the matching returns per revenue office and return type. The office id and agency
    /// locations narrow the archive filter, and the agency codes and date range narrow the returns
    /// themselves.
    /// </summary>
    public async Task<List<WithholdingReturnSummaryDto>> GetSummaryTransactionsByRevenueOfficeId(int revenueOfficeId, DateTime? startDate, DateTime? endDate,
      string[] agencyCodes, string[] agencyLocations)
    {

        // Archive-side criteria: only taxpayers at the given revenue office and agency locations.
        var taxPayerArchiveFilter = new TaxPayerArchiveFilter
        {
            AgencyLocations = agencyLocations,
            RevenueOfficeId = revenueOfficeId
        };

        // Return-side criteria. No return type is set here, so every type is summed.
        var filter = new WTHFilter
        {
            AgencyCodes = agencyCodes,
            StartDate = startDate,
            EndDate = endDate
        };



        // Uses the same source order as WithholdingsAsync: cache table first, then the keyed
        // cache, then a direct query.
        if (await _withholdingReturnCaches.FirstOrDefaultAsync() == null)
        {
            var gCached = await _cacheService.GetAsync<IEnumerable<WithholdingReturnDto>>(cacheGKey);

            if (gCached == null)
            {

                // Groups the directly queried records by their own RevenueOfficeId and
                // TypeOfReturn; no archive-based office lookup is done here. For example, office 5
                // with two "A" returns of contract sum 100 and 200 and one "B" return of 50 gives
                // (5, A, 300, count 2) and (5, B, 50, count 1).
                var summaries = (await this.AllWithHoldinRecords(filter, taxPayerArchiveFilter)).GroupBy(r => new
                {
                    r.RevenueOfficeId,
                    r.TypeOfReturn
                }).Select(group => new WithholdingReturnSummaryDto
                {
                    RevenueOfficeId = group.Key.RevenueOfficeId,
                    TypeOfReturn = group.Key.TypeOfReturn,
                    TotalContractSum = group.Sum(r => r.ContractSum),
                    TotalAmountWithHeld = group.Sum(r => r.AmountWithHeld),
                    TotalExpectedAmountWithHeld = group.Sum(r => r.ExpectedAmountWithHeld),
                    TotalAmountPaid = group.Sum(r => r.AmountPaid),
                    TransactionCount = group.Count()
                }).ToList();


                return summaries;
            }
            else
            {
                // Applies the same grouping and sums to the in-memory filtered cache list.
                var summaries = FilterCacheResult(gCached.AsQueryable(), filter, taxPayerArchiveFilter).GroupBy(r => new
                {
                    r.RevenueOfficeId,
                    r.TypeOfReturn
                }).Select(group => new WithholdingReturnSummaryDto
                {
                    RevenueOfficeId = group.Key.RevenueOfficeId,
                    TypeOfReturn = group.Key.TypeOfReturn,
                    TotalContractSum = group.Sum(r => r.ContractSum),
                    TotalAmountWithHeld = group.Sum(r => r.AmountWithHeld),
                    TotalExpectedAmountWithHeld = group.Sum(r => r.ExpectedAmountWithHeld),
                    TotalAmountPaid = group.Sum(r => r.AmountPaid),
                    TransactionCount = group.Count()
                }).ToList();


                return summaries;
            }

        }
        else
        {
            // Cache table rows, narrowed by the same two filters as the other paths.
            var c = await FilterTableCacheResult(filter, taxPayerArchiveFilter);

            // Computes the same four sums and count, so a summary has the same shape whichever
            // source answered.
            var s = c.GroupBy(r => new
            {
                r.RevenueOfficeId,
                r.TypeOfReturn
            }).Select(group => new WithholdingReturnSummaryDto
            {
                RevenueOfficeId = group.Key.RevenueOfficeId,
                TypeOfReturn = group.Key.TypeOfReturn,
                TotalContractSum = group.Sum(r => r.ContractSum),
                TotalAmountWithHeld = group.Sum(r => r.AmountWithHeld),
                TotalExpectedAmountWithHeld = group.Sum(r => r.ExpectedAmountWithHeld),
                TotalAmountPaid = group.Sum(r => r.AmountPaid),
                TransactionCount = group.Count()
            }).ToList();


            return s;
        }

    }

    //GET WHT DETAILS FOR THE TRANSACTION TYPE
    public async Task<List<WithholdingReturnDto>> GetWithHoldingReturnsByRevenueOfficeAndReturnType(int revenueOfficeId, string TypeOfReturn,
      DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
    {
        // Gives the detail behind one summary row. It uses the same office and agency narrowing as
        // GetSummaryTransactionsByRevenueOfficeId, and WTHTaxType below restricts the result to
        // the chosen return type.
        var taxPayerArchiveFilter = new TaxPayerArchiveFilter
        {
            AgencyLocations = agencyLocations,
            RevenueOfficeId = revenueOfficeId
        };

        // WTHTaxType carries the requested return type into every source's filtering, so only that
        // type comes back.
        var filter = new WTHFilter
        {
            AgencyCodes = agencyCodes,
            StartDate = startDate,
            EndDate = endDate,
            WTHTaxType = TypeOfReturn
        };



        // Uses the same three-way source choice as the other two methods.
        if (await _withholdingReturnCaches.FirstOrDefaultAsync() == null)
        {
            var gCached = await _cacheService.GetAsync<IEnumerable<WithholdingReturnDto>>(cacheGKey);

            if (gCached == null)
            {
                // Directly queried records are returned as they come, with no office lookup added.
                var details = (await AllWithHoldinRecords(filter, taxPayerArchiveFilter)).ToList();
                return details;
            }
            else
            {
                // The in-memory cache list filtered by the same criteria, including the return
                // type.
                var details = FilterCacheResult(gCached.AsQueryable(), filter, taxPayerArchiveFilter).ToList();
                return details;
            }
        }
        else
        {
            // Cache table rows for the office and return type.
            var c = await FilterTableCacheResult(filter, taxPayerArchiveFilter);

            // Maps each table row to a DTO with the same fields WithholdingsAsync copies on its
            // table path. Id must hold a value or the Id!.Value read fails.
            var details = c.Select(
                r =>
                    new WithholdingReturnDto
                    {
                        AgencyCode = r.AgencyCode,
                        AgencyName = r.AgencyName,
                        RevenueOfficeId = r.RevenueOfficeId,
                        RevenueOfficeName = r.RevenueOfficeName,
                        WithholdingReturnId = r.Id!.Value,
                        NameOfContractor = r.NameOfContractor,
                        AddressOfBusinessOutfit = r.AddressOfBusinessOutfit,
                        NatureOfContract = r.NatureOfContract,
                        ContractSum = r.ContractSum,
                        PercentOfTaxWithHeld = r.PercentOfTaxWithHeld,
                        AmountWithHeld = r.AmountWithHeld,
                        CreatedBy = r.CreatedBy,
                        CreatedOn = r.CreatedOn,
                        FiscalPeriodId = r.FiscalPeriodId,
                        InstitutionId = r.InstitutionId,
                        IsDeleted = r.IsDeleted,
                        PeriodId = r.PeriodId,
                        ReturnType = r.ReturnType,
                        TaxAgentReferenceNumber = r.TaxAgentReferenceNumber,
                        TaxAgentUtin = r.TaxAgentUtin,
                        TaxYear = r.TaxYear,
                        MonthId = r.MonthId,
                        MonthsMonthId = r.MonthsMonthId,
                        TypeOfReturn = r.TypeOfReturn,
                        WhtTransReferenceNumber = r.WhtTransReferenceNumber,
                        ReturnFileName = r.ReturnFileName,
                        ReturnFilePath = r.ReturnFilePath,
                        ExpectedAmountWithHeld = r.ExpectedAmountWithHeld,
                        AmountPaid = r.AmountPaid,
                        AmountPaidOn = r.AmountPaidOn,
                        WorkedOn = r.WorkedOn,
                        LgaId = r.LgaId,
                        LgaName = r.LgaName,
                    }).ToList();

            return details;
        }
    }

    #region Private

    private partial class MyOffice
    {
        /// <summary>
        /// Holds the office and LGA details taken from one archive; WithholdingsAsync keys these by
        /// that archive's Id value. Id comes from the archive's RevenueOfficeId and may be null.
        /// </summary>
        public int? Id { get; set; }
        public string Name { get; set; }
        public string LgaID { get; set; }
        public string LgaName { get; set; }
    }

    #endregion
}
