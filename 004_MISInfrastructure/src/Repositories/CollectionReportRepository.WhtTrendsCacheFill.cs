/*
 * Builds monthly collection trends for one revenue code and fills a local cache of collection
 * records in batches. CollectionTrendsAsync filters collections through CollectionReportsLocal and
 * sums the amounts for each year and month. It then pads every year that has data to twelve
 * months. AddOrUpdateCollectionReportToLocalDBAsync reads the highest cached Id and fetches up to
 * 2000 collection records. It copies revenue office and LGA details from the matching payer
 * archives onto those records and adds them to the cache.
 */
using System.Data;
using System.Linq.Expressions;
using System.Numerics;
using Dapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.CollectionsReportArchive;
using MIS.Domain.Shared;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Infrastructure.Contexts;
using MIS.Domain.CacheDBStrategy.Collections;

namespace MIS.Infrastructure.Repositories;

internal partial class CollectionReportRepository : Repository<CollectionsReportArchive, PaymentId>,
    ICollectionReportRepository
{
    /// <summary>
    /// Asynchronously gets collection trends data based on the provided date range and agency codes.
    /// </summary>
    /// <param name="startDate">The start date for filtering the collection trends.</param>
    /// <param name="endDate">The end date for filtering the collection trends.</param>
    /// <param name="agencyCodes">An array of agency codes to filter the collection trends.</param>
    /// <returns>A queryable collection of CollectionTrendsDto containing the collection trends data.</returns>
    public async Task<IQueryable<CollectionTrendsDto>> CollectionTrendsAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations)
    {
        // Falls back to a fixed code only when the setting is null; an empty string from settings
        // is kept and used as the filter value.
        var revenueCode = _appSettings.Value.WithHoldRevenueCode ?? "401-2(III)";

        var collectionfilter = new CollectionFilter
        {
            StartDate = startDate,
            EndDate = endDate,
            AgencyCodes = agencyCodes,
            RevenueCode = revenueCode
        };

        var taxPayerArchiveFilter = new TaxPayerArchiveFilter
        {
            AgencyLocations = agencyLocations,
        };

        // Only year, month and amount are projected, so the grouping below works on these three
        // fields alone.
        var result = CollectionReportsLocal(collectionfilter,
            taxPayerArchiveFilter,
            x => new { x.Year, x.Month, x.Amount });

        // Month numbers 1 to 12, used below to fill the months a year has no data for.
        var allMonths = Enumerable.Range(1, 12).ToList();

        // The first pass materializes the rows and sums Amount for each year and month pair. Month
        // names come from the "MMM" format, so they follow the current culture.
        return result.ToList().GroupBy(cr => new {cr.Year, cr.Month}).Select(g => new CollectionTrendsDto
        {
            Year = g.Key.Year.ToString(),
            Month = new DateTime(g.Key.Year, g.Key.Month, 1).ToString("MMM"),
            NumericMonth = g.Key.Month,
            CollectionAmount = g.Sum(x => x.Amount)
        }).ToList()
            .GroupBy(t => t.Year)
            .SelectMany(yearGroup => allMonths.Select(month =>
            {
                // The second pass groups by year and emits all twelve months, giving
                // CollectionAmount 0 to any month without data. Example: a year with only March
                // (500) and May (200) yields 12 entries: March 500, May 200 and the other ten 0. A
                // year with no rows at all does not appear.
                var data = yearGroup.FirstOrDefault(t => t.NumericMonth == month);
                // Year is a string, so the final OrderBy sorts it as text, which matches numeric
                // order for four-digit years.
                return new CollectionTrendsDto
                {
                    Year = yearGroup.Key.ToString(),
                    Month = new DateTime(Convert.ToInt32(yearGroup.Key), month, 1).ToString("MMM"),
                    NumericMonth = month,
                    CollectionAmount = data?.CollectionAmount ?? 0
                };
            }))
            .OrderBy(t => t.Year)
            .ThenBy(t => t.NumericMonth).AsQueryable();
    }


    /// <summary>
    /// Takes the next batch of collection records, adds office data to them and appends them to the
    /// cache through AddRangeAsync. Existing cache rows are not touched.
    /// </summary>
    internal async Task AddOrUpdateCollectionReportToLocalDBAsync()
    {
        // The projection loads only the Id to find the highest cached one. The result is null when
        // the cache is empty, which leaves LastId null.
        var lastCollectionDbRecord = _collectionReportCaches.Select(x => new
        {
            x.Id,
        }).OrderByDescending(ac => ac.Id).FirstOrDefault();

        // Only LastId is set on the filter, taken from the newest cached record.
        var collectionQuery = GetCollectionReportsIQueriableAsync(new CollectionFilter()
        {
            LastId = lastCollectionDbRecord?.Id.Value
        }).Result;

        // Caps each run at 2000 records; which 2000 depends on the ordering of the query that is
        // returned.
        var collections = await collectionQuery
            .Take(2000).ToListAsync();


        // Distinct payer IDs, so all the relevant payer archives are fetched in one call.
        var payerIds = collections.Select(x => x.PayerID).ToHashSet();


        var payerArchives =
            await _payerService.GetRelevantTaxPayersArchivesAsync(new TaxPayerArchiveFilter { AgentUtins = payerIds });

        // Maps payer Id to trimmed revenue office and LGA details, skipping archives without an
        // office name. Each archive Id must appear once, since ToDictionary throws on a repeat.
        var revenueOffices = payerArchives
            .Where(x => !string.IsNullOrEmpty(x.RevenueOfficeName)).ToDictionary(k => k.Id.Value, v => new MyOffice()
            {
                Id = v.RevenueOfficeId,
                Name = v.RevenueOfficeName.Trim(),
                LgaID = v.LgaId,
                LgaName = v.LgaName
            });


        // Every collection is kept, even with no matching archive. Only records whose payer is in
        // the office map get their office and LGA fields overwritten.
        var res = collections.GroupJoin(payerArchives, cr => cr.PayerID, reg => reg.Id.Value, (cr, payerGroup) => new
        {
            cr,
            Offices = payerGroup.FirstOrDefault()
        }).Select(e =>
        {
            // The null check must come first, because a Dictionary lookup with a null key throws.
            if (e.cr.PayerID != null && revenueOffices.TryGetValue(e.cr.PayerID, out var office))
            {
                e.cr.RevenueOfficeId = office.Id?.ToString();
                e.cr.RevenueOfficeName = office.Name;
                e.cr.LgaId = office.LgaID;
                e.cr.LgaName = office.LgaName;
            }

            // Records are sorted by PaymentDate and materialized, then copied field by field into
            // cache entities. That copy stays lazy until it is enumerated. PaymentId must be
            // non-null, since its Value is read directly.
            return e.cr;
        }).OrderBy(o => o.PaymentDate).ToList().Select(
            e =>
                new CollectionReportCache
                {
                    Id = new PaymentId(e.PaymentId!.Value),
                    PaymentRefNumber = e.PaymentRefNumber,
                    PaymentDate = e.PaymentDate,
                    PaymentDateFormatted = e.PaymentDateFormatted,
                    PayerID = e.PayerID,
                    PayerName = e.PayerName,
                    TelephoneNumber = e.TelephoneNumber,
                    Amount = e.Amount,
                    AmountFormatted = e.AmountFormatted,
                    RevenueListID = e.RevenueListID,
                    RevenueCode = e.RevenueCode,
                    RevenueName = e.RevenueName,
                    AgencyCode = e.AgencyCode,
                    AgencyName = e.AgencyName,
                    BranchListID = e.BranchListID,
                    BranchCode = e.BranchCode,
                    BranchName = e.BranchName,
                    BankCode = e.BankCode,
                    BankName = e.BankName,
                    BankNameBranchName = e.BankNameBranchName,
                    PaymentMethod = e.PaymentMethod,
                    ChequeStatus = e.ChequeStatus,
                    PaymentStatus = e.PaymentStatus,
                    DateChequeReturned = e.DateChequeReturned,
                    Month = e.Month,
                    MonthName = e.MonthName,
                    Year = e.Year,
                    MonthYear = e.MonthYear,
                    ChannelName = e.ChannelName,
                    ChequeValueDate = e.ChequeValueDate,
                    ReversalId = e.ReversalId,
                    ReceiptNo = e.ReceiptNo,
                    ControlNumber = e.ControlNumber,
                    Provider = e.Provider,
                    PayerAddress = e.PayerAddress,
                    AgencyShortName = e.AgencyShortName,
                    IsReversed = e.IsReversed,
                    MerchantCode = e.MerchantCode,
                    Channel = e.Channel,
                    ProviderCode = e.ProviderCode,
                    ChannelCode = e.ChannelCode,
                    RevenueOfficeId = e.RevenueOfficeId,
                    RevenueOfficeName = e.RevenueOfficeName,
                    LgaId = e.LgaId,
                    LgaName = e.LgaName,
                    PayerUtin = e.PayerUtin,
                    DratetraReceipt = e.DratetraReceipt,
                    PayerType = e.PayerType
                });

        // Any failure while adding is logged with its stack trace and not rethrown, so the caller
        // gets no exception.
        try
        {
            await AddRangeAsync(res);
        }
        catch (Exception e)
        {
            _logger.LogError(GetEventId(LogFunction.CreateException),
                "Unable To Save Tax Payer Registration Information Async To Local DB - > {Errors}", e.StackTrace);
        }
    }
}
