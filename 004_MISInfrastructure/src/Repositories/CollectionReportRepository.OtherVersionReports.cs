/*
 * Reads payment rows from the collections report archive, narrows them by the optional fields of a
 * CollectionFilter, and shapes them into flat report lists, per-month totals or budget
 * comparisons. Each method that reads the archive follows the same read-through pattern. It builds
 * a key from filter fields and asks GetCachedData for a cached list. On a miss it queries the
 * archive without tracking, copies the rows into cache objects, stores them in _cache with an
 * absolute expiry of DefaultCacheExpirationHours, and maps them to the returned shape. The cache
 * holds flat lists, so grouping into dictionaries is redone on both the hit and the miss path.
 * GetCollectionWithPayerLocationsAsync builds on GetCollectionReportAsync and
 * GetCollectionTrendsVsBudgetsAsync builds on GetCollectionTrendsAsync, so each reuses its
 * callee's cache entries.
 */
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
using MIS.Domain.CacheDBStrategy.Collections;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.Collections.CollectionsReportArchive;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.Reversals;
using MIS.Domain.Shared;
using MIS.Domain.UtilityModel;
using MIS.Infrastructure.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Distributed;
using static MIS.Infrastructure.Repositories.CollectionReportRepository;

namespace MIS.Infrastructure.Repositories;

internal partial class CollectionReportRepository : Repository<CollectionsReportArchive, PaymentId>,
    ICollectionReportRepository
{
    /// <summary>
    /// Returns one flat list of archive rows that keep their own revenue office and LGA fields; no
    /// grouping happens here despite the name. Only RevenueOfficeId, RevenueName, BankCode,
    /// BranchCode and the date pair narrow the query, and only those fields go into the cache key,
    /// so filters that differ in other fields share one entry.
    /// </summary>
    public async Task<List<CollectionReportDto>> GetCollectionReportGroupByRevenueOfficeAsync(CollectionFilter filter)
    {
        // The getAllGroup prefix keeps these entries apart from the all and getAll keys, which
        // cache lists of the same CollectionReportCache type but with the office and LGA fields
        // left unset.
        const string cacheType = nameof(CollectionsReportArchive);
        var key =
            $"{cacheType}:getAllGroup:{filter.RevenueOfficeId}:{filter.RevenueName}:{filter.BankCode}:{filter.BranchCode}{filter.StartDate}-{filter.EndDate}:revenueOfficeId-{filter.RevenueOfficeId}";

        // Only a null result from the cache lookup triggers the database query below.
        var data = await GetCachedData<List<CollectionReportCache>>(key);
        if (data == null)
        {
            // AsNoTracking fits because the rows are only read and copied, never saved back
            // through the context.
            var query = _context.CollectionsReportArchives
                .AsNoTracking();


            // Each filter is applied only when set; a null or whitespace value puts no restriction
            // on that column, so an empty filter reads the whole archive.
            if (filter.RevenueOfficeId != null)
            {
                query = query.Where(x => x.RevenueOfficeId == filter.RevenueOfficeId);
            }

            if (!string.IsNullOrWhiteSpace(filter.RevenueName))
            {
                query = query.Where(x => x.RevenueName == filter.RevenueName);
            }

            if (!string.IsNullOrWhiteSpace(filter.BankCode))
            {
                query = query.Where(x => x.BankCode == filter.BankCode);
            }

            if (!string.IsNullOrWhiteSpace(filter.BranchCode))
            {
                query = query.Where(x => x.BranchCode == filter.BranchCode);
            }

            // The range is half-open: rows on StartDate are included and rows on EndDate are
            // excluded, so passing the first instant of one month and the first instant of the
            // next selects exactly that month. If only one of the two dates is given, no date
            // restriction applies at all.
            if (filter.StartDate != null && filter.EndDate != null)
            {
                query = query.Where(x => x.PaymentDate >= filter.StartDate && x.PaymentDate < filter.EndDate);
            }

            var collections = new List<CollectionReportCache>();

            // Executes the composed query once; everything after this works on the in-memory list.
            var queryResult = await query.ToListAsync();

            foreach (var entity in queryResult)
            {
                // Copies every archive column, office and LGA included, into the cache shape; the
                // PaymentId is built anew from the entity's raw Value.
                var collection = new CollectionReportCache
                {
                    RevenueOfficeId = entity.RevenueOfficeId,
                    RevenueOfficeName = entity.RevenueOfficeName,
                    LgaId = entity.LgaId,
                    LgaName = entity.LgaName,
                    Id = new PaymentId(
                        entity.Id.Value
                    ),
                    PaymentRefNumber = entity.PaymentRefNumber,
                    PaymentDate = entity.PaymentDate,
                    PaymentDateFormatted = entity.PaymentDateFormatted,
                    PayerID = entity.PayerID,
                    PayerName = entity.PayerName,
                    TelephoneNumber = entity.TelephoneNumber,
                    Amount = entity.Amount,
                    AmountFormatted = entity.AmountFormatted,
                    RevenueListID = entity.RevenueListID,
                    RevenueCode = entity.RevenueCode,
                    RevenueName = entity.RevenueName,
                    AgencyCode = entity.AgencyCode,
                    AgencyName = entity.AgencyName,
                    BranchListID = entity.BranchListID,
                    BranchCode = entity.BranchCode,
                    BranchName = entity.BranchName,
                    BankCode = entity.BankCode,
                    BankName = entity.BankName,
                    BankNameBranchName = entity.BankNameBranchName,
                    PaymentMethod = entity.PaymentMethod,
                    ChequeStatus = entity.ChequeStatus,
                    PaymentStatus = entity.PaymentStatus,
                    DateChequeReturned = entity.DateChequeReturned,
                    Month = entity.Month,
                    MonthName = entity.MonthName,
                    Year = entity.Year,
                    MonthYear = entity.MonthYear,
                    ChannelName = entity.ChannelName,
                    ChequeValueDate = entity.ChequeValueDate,
                    ReversalId = entity.ReversalId,
                    ReceiptNo = entity.ReceiptNo,
                    ControlNumber = entity.ControlNumber,
                    Provider = entity.Provider,
                    PayerAddress = entity.PayerAddress,
                    AgencyShortName = entity.AgencyShortName,
                    IsReversed = entity.IsReversed,
                    MerchantCode = entity.MerchantCode,
                    Channel = entity.Channel,
                    ProviderCode = entity.ProviderCode,
                    ChannelCode = entity.ChannelCode,
                    PayerUtin = entity.PayerUtin,
                    DratetraReceipt = entity.DratetraReceipt,
                    PayerType = entity.PayerType
                };
                collections.Add(collection);
            }

            // Stored with an absolute lifetime counted from now, so archive changes made after
            // this write are not seen under this key until the entry expires, unless something
            // else removes it.
            await _cache.SetAsync(
                key,
                collections,
                new DistributedCacheEntryOptions
                {
                    AbsoluteExpirationRelativeToNow = TimeSpan.FromHours(_cacheSettings.DefaultCacheExpirationHours)
                }
            );

            // Assigning the fresh list here lets the hit and miss paths share the single DTO
            // mapping below.
            data = collections;
        }

        // Maps each cached row to the DTO and unwraps PaymentId into its raw Value; rows keep the
        // order the query or cache returned.
        return data.Select(c => new CollectionReportDto
        {
            RevenueOfficeId = c.RevenueOfficeId,
            RevenueOfficeName = c.RevenueOfficeName,
            LgaId = c.LgaId,
            LgaName = c.LgaName,
            PaymentId = c.Id.Value,
            PaymentRefNumber = c.PaymentRefNumber,
            PaymentDate = c.PaymentDate,
            PaymentDateFormatted = c.PaymentDateFormatted,
            PayerID = c.PayerID,
            PayerName = c.PayerName,
            TelephoneNumber = c.TelephoneNumber,
            Amount = c.Amount,
            AmountFormatted = c.AmountFormatted,
            RevenueListID = c.RevenueListID,
            RevenueCode = c.RevenueCode,
            RevenueName = c.RevenueName,
            AgencyCode = c.AgencyCode,
            AgencyName = c.AgencyName,
            BranchListID = c.BranchListID,
            BranchCode = c.BranchCode,
            BranchName = c.BranchName,
            BankCode = c.BankCode,
            BankName = c.BankName,
            BankNameBranchName = c.BankNameBranchName,
            PaymentMethod = c.PaymentMethod,
            ChequeStatus = c.ChequeStatus,
            PaymentStatus = c.PaymentStatus,
            DateChequeReturned = c.DateChequeReturned,
            Month = c.Month,
            MonthName = c.MonthName,
            Year = c.Year,
            MonthYear = c.MonthYear,
            ChannelName = c.ChannelName,
            ChequeValueDate = c.ChequeValueDate,
            ReversalId = c.ReversalId,
            ReceiptNo = c.ReceiptNo,
            ControlNumber = c.ControlNumber,
            Provider = c.Provider,
            PayerAddress = c.PayerAddress,
            AgencyShortName = c.AgencyShortName,
            IsReversed = c.IsReversed,
            MerchantCode = c.MerchantCode,
            Channel = c.Channel,
            ProviderCode = c.ProviderCode,
            ChannelCode = c.ChannelCode,
            PayerUtin = c.PayerUtin,
            DratetraReceipt = c.DratetraReceipt,
            PayerType = c.PayerType
        }).ToList();
    }

    /// <summary>
    /// Returns the rows from GetCollectionReportAsync with revenue office and LGA taken from the
    /// payer's archive entry, sorted by payment date. A row is matched to a payer when its PayerID
    /// equals the payer's Id value. Rows whose payer is blank, unknown or has no revenue office
    /// name get the placeholder office defined below. PayerType comes from the matched payer's
    /// TaxPayerType, or is null when no payer matched.
    /// </summary>
    public async Task<List<CollectionReportDto>> GetCollectionWithPayerLocationsAsync(CollectionFilter filter)
    {
        // Placeholder office used as the fallback for any row that cannot be placed; its Id and
        // Name are used as they stand.
        var uniqueRevenueOffice = new MyOffice
        {
            Id = "l/g",
            Name = "Unique-RO"
        };
        // Keeps a payer when no RevenueCode is given, when the payer has no StationId, or when
        // StationId equals RevenueCode; payers without a station therefore pass every RevenueCode
        // filter.
        var payerOffices = _context.PayerArchives
            .Where(c => filter.RevenueCode == null || c.StationId == null || c.StationId == filter.RevenueCode);

        // Report rows come through the cached flat report, so they share that method's cache entry
        // and carry no office fields of their own.
        var queryResult = await GetCollectionReportAsync(filter);


        // Materializes the payer query synchronously; the list is used twice, for the office
        // dictionary and for the GroupJoin.
        var allPayerOffices = payerOffices
            .ToList();

        // Maps each payer Id value to its trimmed office and LGA, skipping payers whose
        // RevenueOfficeName is null or empty. ToDictionary throws an ArgumentException if two kept
        // payers share an Id value.
        var filteredPayers = allPayerOffices
            .Where(o => !string.IsNullOrEmpty(o.RevenueOfficeName))
            .ToDictionary(
                k => k.Id.Value,
                v => new MyOffice
                {
                    Id = v.RevenueOfficeId,
                    Name = v.RevenueOfficeName.Trim(),
                    LgaID = v.LgaId,
                    LgaName = v.LgaName
                });
        // Registers the placeholder under the key ~, which blank PayerIDs are rewritten to below;
        // the indexer overwrites any payer whose Id is ~.
        filteredPayers["~"] = uniqueRevenueOffice;

        // query data
        var dbData = queryResult
            .GroupJoin(allPayerOffices,
                cr => cr.PayerID,
                reg => reg.Id.Value,
                (cr, payerGroup) => new
                {
                    cr,
                    payer = payerGroup.FirstOrDefault()
                })
            .Select(joined =>
            {
                // GroupJoin yields each report row exactly once, even with no matching payer, and
                // FirstOrDefault takes the first payer when several share the Id.
                var cr = joined.cr;
                var payer = joined.payer;


                // A blank or whitespace PayerID is looked up as ~ and so lands directly on the
                // placeholder.
                var payerId = string.IsNullOrWhiteSpace(cr.PayerID) ? "~" : cr.PayerID;
                filteredPayers.TryGetValue(payerId, out var revenueOffice);
                // TryGetValue leaves revenueOffice null when the PayerID is not a key, such as a
                // payer missing from the archive or one skipped for an empty office name; those
                // rows fall back to the placeholder. Example: PayerID P1 whose payer entry has an
                // empty office name still gets that payer's TaxPayerType but the placeholder
                // office.
                if (revenueOffice == null)
                {
                    revenueOffice = filteredPayers["~"];
                }

                // Office and LGA come from the resolved office, while every other column is copied
                // from the report row.
                return new CollectionReportDto
                {
                    RevenueOfficeId = revenueOffice.Id.ToString(),
                    RevenueOfficeName = revenueOffice.Name,
                    LgaId = revenueOffice.LgaID,
                    LgaName = revenueOffice.LgaName,
                    PaymentId = cr.PaymentId,
                    PaymentRefNumber = cr.PaymentRefNumber,
                    PaymentDate = cr.PaymentDate,
                    PaymentDateFormatted = cr.PaymentDateFormatted,
                    PayerID = cr.PayerID,
                    PayerName = cr.PayerName,
                    TelephoneNumber = cr.TelephoneNumber,
                    Amount = cr.Amount,
                    AmountFormatted = cr.AmountFormatted,
                    RevenueListID = cr.RevenueListID,
                    RevenueCode = cr.RevenueCode,
                    RevenueName = cr.RevenueName,
                    AgencyCode = cr.AgencyCode,
                    AgencyName = cr.AgencyName,
                    BranchListID = cr.BranchListID,
                    BranchCode = cr.BranchCode,
                    BranchName = cr.BranchName,
                    BankCode = cr.BankCode,
                    BankName = cr.BankName,
                    BankNameBranchName = cr.BankNameBranchName,
                    PaymentMethod = cr.PaymentMethod,
                    ChequeStatus = cr.ChequeStatus,
                    PaymentStatus = cr.PaymentStatus,
                    DateChequeReturned = cr.DateChequeReturned,
                    Month = cr.Month,
                    MonthName = cr.MonthName,
                    Year = cr.Year,
                    MonthYear = cr.MonthYear,
                    ChannelName = cr.ChannelName,
                    ChequeValueDate = cr.ChequeValueDate,
                    ReversalId = cr.ReversalId,
                    ReceiptNo = cr.ReceiptNo,
                    ControlNumber = cr.ControlNumber,
                    Provider = cr.Provider,
                    PayerAddress = cr.PayerAddress,
                    AgencyShortName = cr.AgencyShortName,
                    IsReversed = cr.IsReversed,
                    MerchantCode = cr.MerchantCode,
                    Channel = cr.Channel,
                    ProviderCode = cr.ProviderCode,
                    ChannelCode = cr.ChannelCode,
                    PayerUtin = cr.PayerUtin,
                    DratetraReceipt = cr.DratetraReceipt,
                    PayerType = payer?.TaxPayerType!
                };
            })
            .OrderBy(x => x.PaymentDate)
            .ToList();

        return dbData;
    }

    /// <summary>
    /// Returns the flat, filtered list of archive rows. Revenue office and LGA are never copied, so
    /// they stay at their defaults in the returned DTOs. RevenueCode is matched against
    /// RevenueListID, and PayerId, PaymentStatus, bank and branch narrow the query further. Both
    /// paths build a new DTO list for each call.
    /// </summary>
    public async Task<List<CollectionReportDto>> GetCollectionReportAsync(CollectionFilter filter)
    {
        const string cacheType = nameof(CollectionsReportArchive);
        // Every filter field the query uses appears in the key; the all prefix separates this list
        // from the getAll and getAllGroup lists, which are cached with the same type.
        var key = $"{cacheType}:all:{filter.RevenueOfficeId}:{filter.PayerId}:{filter.RevenueCode}" +
                  $":{filter.RevenueName}:{filter.PaymentStatus}:{filter.BankCode}:{filter.BranchCode}" +
                  $":{filter.RevenueOfficeId}:{filter.StartDate}-{filter.EndDate}";
        var data = await GetCachedData<List<CollectionReportCache>>(key);
        if (data == null)
        {
            var query = _context.CollectionsReportArchives.AsNoTracking().AsQueryable();

            if (filter.RevenueOfficeId != null)
            {
                query = query.Where(x => x.RevenueOfficeId == filter.RevenueOfficeId);
            }

            // RevenueCode filters on RevenueListID here, whereas GetCollectionTrendsVsBudgetsAsync
            // treats the same filter field as a Guid for budget RevenueID.
            if (filter.RevenueCode != null)
            {
                query = query.Where(x => x.RevenueListID == filter.RevenueCode);
            }

            // PayerId is checked for null only, so an empty string restricts the query to rows
            // whose PayerID is empty.
            if (filter.PayerId != null)
            {
                query = query.Where(x => x.PayerID == filter.PayerId);
            }

            if (!string.IsNullOrWhiteSpace(filter.RevenueName))
            {
                query = query.Where(x => x.RevenueName == filter.RevenueName);
            }

            if (!string.IsNullOrWhiteSpace(filter.PaymentStatus))
            {
                query = query.Where(x => x.PaymentStatus == filter.PaymentStatus);
            }

            if (!string.IsNullOrWhiteSpace(filter.BankCode))
            {
                query = query.Where(x => x.BankCode == filter.BankCode);
            }

            if (!string.IsNullOrWhiteSpace(filter.BranchCode))
            {
                query = query.Where(x => x.BranchCode == filter.BranchCode);
            }

            // Same half-open rule as the other queries: both bounds must be set, StartDate is
            // inclusive and EndDate exclusive.
            if (filter.StartDate != null && filter.EndDate != null)
            {
                query = query.Where(x => x.PaymentDate >= filter.StartDate && x.PaymentDate < filter.EndDate);
            }

            var collections = new List<CollectionReportCache>();
            var queryResult = await query.ToListAsync();

            foreach (var entity in queryResult)
            {
                // Office and LGA columns are not copied into this cache shape, so a cached entry
                // cannot supply them either.
                var collection = new CollectionReportCache
                {
                    Id = new PaymentId(
                        entity.Id.Value
                    ),
                    PaymentRefNumber = entity.PaymentRefNumber,
                    PaymentDate = entity.PaymentDate,
                    PaymentDateFormatted = entity.PaymentDateFormatted,
                    PayerID = entity.PayerID,
                    PayerName = entity.PayerName,
                    TelephoneNumber = entity.TelephoneNumber,
                    Amount = entity.Amount,
                    AmountFormatted = entity.AmountFormatted,
                    RevenueListID = entity.RevenueListID,
                    RevenueCode = entity.RevenueCode,
                    RevenueName = entity.RevenueName,
                    AgencyCode = entity.AgencyCode,
                    AgencyName = entity.AgencyName,
                    BranchListID = entity.BranchListID,
                    BranchCode = entity.BranchCode,
                    BranchName = entity.BranchName,
                    BankCode = entity.BankCode,
                    BankName = entity.BankName,
                    BankNameBranchName = entity.BankNameBranchName,
                    PaymentMethod = entity.PaymentMethod,
                    ChequeStatus = entity.ChequeStatus,
                    PaymentStatus = entity.PaymentStatus,
                    DateChequeReturned = entity.DateChequeReturned,
                    Month = entity.Month,
                    MonthName = entity.MonthName,
                    Year = entity.Year,
                    MonthYear = entity.MonthYear,
                    ChannelName = entity.ChannelName,
                    ChequeValueDate = entity.ChequeValueDate,
                    ReversalId = entity.ReversalId,
                    ReceiptNo = entity.ReceiptNo,
                    ControlNumber = entity.ControlNumber,
                    Provider = entity.Provider,
                    PayerAddress = entity.PayerAddress,
                    AgencyShortName = entity.AgencyShortName,
                    IsReversed = entity.IsReversed,
                    MerchantCode = entity.MerchantCode,
                    Channel = entity.Channel,
                    ProviderCode = entity.ProviderCode,
                    ChannelCode = entity.ChannelCode,
                    PayerUtin = entity.PayerUtin,
                    DratetraReceipt = entity.DratetraReceipt,
                    PayerType = entity.PayerType
                };
                collections.Add(collection);
            }

            // Written before returning, so the next call with the same key skips the database
            // until the entry expires.
            await _cache.SetAsync(
                key,
                collections,
                new DistributedCacheEntryOptions
                {
                    AbsoluteExpirationRelativeToNow = TimeSpan.FromHours(_cacheSettings.DefaultCacheExpirationHours)
                }
            );

            // The miss path maps the fresh list directly instead of falling through, so this
            // mapping and the one below must be kept identical when fields change.
            return collections.Select(c => new CollectionReportDto
            {
                PaymentId = c.Id.Value,
                PaymentRefNumber = c.PaymentRefNumber,
                PaymentDate = c.PaymentDate,
                PaymentDateFormatted = c.PaymentDateFormatted,
                PayerID = c.PayerID,
                PayerName = c.PayerName,
                TelephoneNumber = c.TelephoneNumber,
                Amount = c.Amount,
                AmountFormatted = c.AmountFormatted,
                RevenueListID = c.RevenueListID,
                RevenueCode = c.RevenueCode,
                RevenueName = c.RevenueName,
                AgencyCode = c.AgencyCode,
                AgencyName = c.AgencyName,
                BranchListID = c.BranchListID,
                BranchCode = c.BranchCode,
                BranchName = c.BranchName,
                BankCode = c.BankCode,
                BankName = c.BankName,
                BankNameBranchName = c.BankNameBranchName,
                PaymentMethod = c.PaymentMethod,
                ChequeStatus = c.ChequeStatus,
                PaymentStatus = c.PaymentStatus,
                DateChequeReturned = c.DateChequeReturned,
                Month = c.Month,
                MonthName = c.MonthName,
                Year = c.Year,
                MonthYear = c.MonthYear,
                ChannelName = c.ChannelName,
                ChequeValueDate = c.ChequeValueDate,
                ReversalId = c.ReversalId,
                ReceiptNo = c.ReceiptNo,
                ControlNumber = c.ControlNumber,
                Provider = c.Provider,
                PayerAddress = c.PayerAddress,
                AgencyShortName = c.AgencyShortName,
                IsReversed = c.IsReversed,
                MerchantCode = c.MerchantCode,
                Channel = c.Channel,
                ProviderCode = c.ProviderCode,
                ChannelCode = c.ChannelCode,
                PayerUtin = c.PayerUtin,
                DratetraReceipt = c.DratetraReceipt,
                PayerType = c.PayerType
            }).ToList()!;
        }

        // Cache-hit path, with the same field mapping as the miss path above.
        return data.Select(c => new CollectionReportDto
        {
            PaymentId = c.Id.Value,
            PaymentRefNumber = c.PaymentRefNumber,
            PaymentDate = c.PaymentDate,
            PaymentDateFormatted = c.PaymentDateFormatted,
            PayerID = c.PayerID,
            PayerName = c.PayerName,
            TelephoneNumber = c.TelephoneNumber,
            Amount = c.Amount,
            AmountFormatted = c.AmountFormatted,
            RevenueListID = c.RevenueListID,
            RevenueCode = c.RevenueCode,
            RevenueName = c.RevenueName,
            AgencyCode = c.AgencyCode,
            AgencyName = c.AgencyName,
            BranchListID = c.BranchListID,
            BranchCode = c.BranchCode,
            BranchName = c.BranchName,
            BankCode = c.BankCode,
            BankName = c.BankName,
            BankNameBranchName = c.BankNameBranchName,
            PaymentMethod = c.PaymentMethod,
            ChequeStatus = c.ChequeStatus,
            PaymentStatus = c.PaymentStatus,
            DateChequeReturned = c.DateChequeReturned,
            Month = c.Month,
            MonthName = c.MonthName,
            Year = c.Year,
            MonthYear = c.MonthYear,
            ChannelName = c.ChannelName,
            ChequeValueDate = c.ChequeValueDate,
            ReversalId = c.ReversalId,
            ReceiptNo = c.ReceiptNo,
            ControlNumber = c.ControlNumber,
            Provider = c.Provider,
            PayerAddress = c.PayerAddress,
            AgencyShortName = c.AgencyShortName,
            IsReversed = c.IsReversed,
            MerchantCode = c.MerchantCode,
            Channel = c.Channel,
            ProviderCode = c.ProviderCode,
            ChannelCode = c.ChannelCode,
            PayerUtin = c.PayerUtin,
            DratetraReceipt = c.DratetraReceipt,
            PayerType = c.PayerType
        }).ToList()!;
    }

    /// <summary>
    /// Sums the collected Amount per calendar month and returns the totals grouped by year. The
    /// dictionary is keyed by the year as an int, and each year's list is ordered by month number.
    /// Rows are narrowed by revenue office, revenue name, payment status and the half-open date
    /// range. Example: rows of 100 and 50 in January and 20 in March of one year give that year two
    /// entries, Jan 150 with NumericMonth 1 and Mar 20 with NumericMonth 3. Months with no rows get
    /// no entry.
    /// </summary>
    public async Task<Dictionary<int, List<CollectionTrendsDto>>> GetCollectionTrendsAsync(CollectionFilter filter)
    {
        const string cacheType = nameof(CollectionsReportArchive);
        // PayerId is part of the key although this query does not filter on it, so filters
        // differing only in PayerId are cached separately yet hold the same totals.
        var key = $"{cacheType}:trenchs:{filter.RevenueOfficeId}:{filter.PayerId}" +
                  $":{filter.RevenueName}:{filter.PaymentStatus}" +
                  $":{filter.RevenueOfficeId}:{filter.StartDate}-{filter.EndDate}";
        // The cache holds the flat per-month list, not the dictionary, so both paths regroup it by
        // year.
        var data = await GetCachedData<List<CollectionTrendsDto>>(key);
        if (data == null)
        {
            var query = _context.CollectionsReportArchives.AsNoTracking().AsQueryable();

            if (filter.RevenueOfficeId != null)
            {
                query = query.Where(x => x.RevenueOfficeId == filter.RevenueOfficeId);
            }

            if (!string.IsNullOrWhiteSpace(filter.RevenueName))
            {
                query = query.Where(x => x.RevenueName == filter.RevenueName);
            }

            if (!string.IsNullOrWhiteSpace(filter.PaymentStatus))
            {
                query = query.Where(x => x.PaymentStatus == filter.PaymentStatus);
            }

            if (filter.StartDate != null && filter.EndDate != null)
            {
                query = query.Where(x => x.PaymentDate >= filter.StartDate && x.PaymentDate < filter.EndDate);
            }

            var collections = new List<CollectionTrendsDto>();

            // Only year, month and amount are fetched, and the grouping and summing run in memory
            // after ToListAsync. Month becomes the abbreviated month name formatted with the
            // current culture, and Year is kept as a string that int.Parse later turns back into a
            // number.
            var queryResult = (await query
                    .Select(cr => new { cr.PaymentDate.Year, cr.PaymentDate.Month, cr.Amount })
                    .ToListAsync())
                .GroupBy(cr => new { cr.Year, cr.Month })
                .Select(g => new CollectionTrendsDto
                {
                    Year = g.Key.Year.ToString(),
                    Month = new DateTime(g.Key.Year, g.Key.Month, 1).ToString("MMM"),
                    NumericMonth = g.Key.Month,
                    CollectionAmount = g.Sum(x => x.Amount)
                })
                .OrderBy(x => x.Year)
                .ToList();

            // Copies each total into a new DTO with the same four fields before caching.
            foreach (var entity in queryResult)
            {
                var collection = new CollectionTrendsDto
                {
                    Year = entity.Year,
                    Month = entity.Month,
                    CollectionAmount = entity.CollectionAmount,
                    NumericMonth = entity.NumericMonth
                };
                collections.Add(collection);
            }

            await _cache.SetAsync(
                key,
                collections,
                new DistributedCacheEntryOptions
                {
                    AbsoluteExpirationRelativeToNow = TimeSpan.FromHours(_cacheSettings.DefaultCacheExpirationHours)
                }
            );

            // int.Parse succeeds because each Year string came from an int's ToString. Each list
            // is ordered by NumericMonth, so months appear in calendar order within the year.
            var grouped = collections
                .GroupBy(c => c.Year)
                .ToDictionary(g => int.Parse(g.Key),
                    g => g.OrderBy(x => x.NumericMonth).ToList());
            return grouped;
        }

        // Cache-hit path rebuilds the same dictionary from the stored flat list.
        var result = data.Select(x => new CollectionTrendsDto
            {
                Year = x.Year,
                Month = x.Month,
                CollectionAmount = x.CollectionAmount,
                NumericMonth = x.NumericMonth
            })
            .GroupBy(c => c.Year)
            .ToDictionary(g => int.Parse(g.Key), g => g.OrderBy(x => x.NumericMonth).ToList());

        return result;
    }

    /// <summary>
    /// Performs the same monthly aggregation as GetCollectionTrendsAsync, with bank code and branch
    /// code as extra filters, but keys the result by the year string rather than an int. Nothing in
    /// the query restricts rows to a particular payment origin; the narrowing comes only from the
    /// filter fields.
    /// </summary>
    public async Task<Dictionary<string, List<CollectionTrendsDto>>>
        GetInternationalCollectionsTrendsAsync(CollectionFilter filter)
    {
        const string cacheType = nameof(CollectionsReportArchive);
        // The international:trenchs prefix keeps these entries apart from the plain trends key,
        // even for identical filters.
        var key = $"{cacheType}:international:trenchs:{filter.RevenueOfficeId}:{filter.PayerId}" +
                  $":{filter.RevenueName}:{filter.PaymentStatus}:{filter.BankCode}:{filter.BranchCode}" +
                  $":{filter.RevenueOfficeId}:{filter.StartDate}-{filter.EndDate}";
        var data = await GetCachedData<List<CollectionTrendsDto>>(key);
        if (data == null)
        {
            var query = _context.CollectionsReportArchives.AsNoTracking().AsQueryable();

            if (filter.RevenueOfficeId != null)
            {
                query = query.Where(x => x.RevenueOfficeId == filter.RevenueOfficeId);
            }

            if (filter.RevenueOfficeId != null)
            {
                query = query.Where(x => x.RevenueOfficeId == filter.RevenueOfficeId);
            }

            if (!string.IsNullOrWhiteSpace(filter.RevenueName))
            {
                query = query.Where(x => x.RevenueName == filter.RevenueName);
            }

            if (!string.IsNullOrWhiteSpace(filter.PaymentStatus))
            {
                query = query.Where(x => x.PaymentStatus == filter.PaymentStatus);
            }

            if (!string.IsNullOrWhiteSpace(filter.BankCode))
            {
                query = query.Where(x => x.BankCode == filter.BankCode);
            }

            if (!string.IsNullOrWhiteSpace(filter.BranchCode))
            {
                query = query.Where(x => x.BranchCode == filter.BranchCode);
            }

            if (filter.StartDate != null && filter.EndDate != null)
            {
                query = query.Where(x => x.PaymentDate >= filter.StartDate && x.PaymentDate < filter.EndDate);
            }

            var collections = new List<CollectionTrendsDto>();

            // Same projection and in-memory grouping as GetCollectionTrendsAsync: one entry per
            // year and month, holding the summed Amount.
            var queryResult = (await query
                    .Select(cr => new { cr.PaymentDate.Year, cr.PaymentDate.Month, cr.Amount })
                    .ToListAsync())
                .GroupBy(cr => new { cr.Year, cr.Month })
                .Select(g => new CollectionTrendsDto
                {
                    Year = g.Key.Year.ToString(),
                    Month = new DateTime(g.Key.Year, g.Key.Month, 1).ToString("MMM"),
                    NumericMonth = g.Key.Month,
                    CollectionAmount = g.Sum(x => x.Amount)
                })
                .OrderBy(x => x.Year)
                .ToList();

            foreach (var entity in queryResult)
            {
                var collection = new CollectionTrendsDto
                {
                    Year = entity.Year,
                    Month = entity.Month,
                    CollectionAmount = entity.CollectionAmount,
                    NumericMonth = entity.NumericMonth
                };
                collections.Add(collection);
            }

            await _cache.SetAsync(
                key,
                collections,
                new DistributedCacheEntryOptions
                {
                    AbsoluteExpirationRelativeToNow = TimeSpan.FromHours(_cacheSettings.DefaultCacheExpirationHours)
                }
            );

            // Keys are the year strings produced by int.ToString, so no parsing is needed; each
            // list is ordered by NumericMonth.
            var grouped = collections
                .GroupBy(c => c.Year)
                .ToDictionary(g => g.Key, g => g.OrderBy(x => x.NumericMonth).ToList());
            return grouped;
        }

        // Cache-hit path rebuilds the same string-keyed dictionary from the stored flat list.
        var result = data.Select(x => new CollectionTrendsDto
            {
                Year = x.Year,
                Month = x.Month,
                CollectionAmount = x.CollectionAmount,
                NumericMonth = x.NumericMonth
            })
            .GroupBy(c => c.Year)
            .ToDictionary(g => g.Key, g => g.OrderBy(x => x.NumericMonth).ToList());

        return result;
    }


    /// <summary>
    /// Monthly totals for one payer, or for the whole archive when PayerId is null, keyed by year
    /// as an int. Only PayerId and the date range affect the query, and only those go into the
    /// cache key.
    /// </summary>
    public async Task<Dictionary<int, List<CollectionTrendsDto>>>
        GetForeignPaymentsCollectionsTrendsAsync(CollectionFilter filter)
    {
        const string cacheType = nameof(CollectionsReportArchive);
        var key = $"{cacheType}:foreign_payment:international:trenchs:{filter.PayerId}" +
                  $":{filter.StartDate}-{filter.EndDate}";
        var data = await GetCachedData<List<CollectionTrendsDto>>(key);
        if (data == null)
        {
            var query = _context.CollectionsReportArchives.AsNoTracking().AsQueryable();

            if (filter.PayerId != null)
            {
                query = query.Where(x => x.PayerID == filter.PayerId);
            }

            if (filter.StartDate != null && filter.EndDate != null)
            {
                query = query.Where(x => x.PaymentDate >= filter.StartDate && x.PaymentDate < filter.EndDate);
            }

            var collections = new List<CollectionTrendsDto>();

            // Same year-and-month grouping and summing as the other trend methods.
            var queryResult = (await query
                    .Select(cr => new { cr.PaymentDate.Year, cr.PaymentDate.Month, cr.Amount })
                    .ToListAsync())
                .GroupBy(cr => new { cr.Year, cr.Month })
                .Select(g => new CollectionTrendsDto
                {
                    Year = g.Key.Year.ToString(),
                    Month = new DateTime(g.Key.Year, g.Key.Month, 1).ToString("MMM"),
                    NumericMonth = g.Key.Month,
                    CollectionAmount = g.Sum(x => x.Amount)
                })
                .OrderBy(x => x.Year)
                .ToList();

            foreach (var entity in queryResult)
            {
                var collection = new CollectionTrendsDto
                {
                    Year = entity.Year,
                    Month = entity.Month,
                    CollectionAmount = entity.CollectionAmount,
                    NumericMonth = entity.NumericMonth
                };
                collections.Add(collection);
            }

            await _cache.SetAsync(
                key,
                collections,
                new DistributedCacheEntryOptions
                {
                    AbsoluteExpirationRelativeToNow = TimeSpan.FromHours(_cacheSettings.DefaultCacheExpirationHours)
                }
            );

            // Here the year is parsed while grouping, whereas the hit path below groups by string
            // and parses the key; both give one int key per distinct year.
            var grouped = collections
                .GroupBy(c => int.Parse(c.Year))
                .ToDictionary(g => g.Key, g => g.OrderBy(x => x.NumericMonth).ToList());
            return grouped;
        }

        var result = data.Select(x => new CollectionTrendsDto
            {
                Year = x.Year,
                Month = x.Month,
                CollectionAmount = x.CollectionAmount,
                NumericMonth = x.NumericMonth
            })
            .GroupBy(c => c.Year)
            .ToDictionary(g => int.Parse(g.Key), g => g.OrderBy(x => x.NumericMonth).ToList());

        return result;
    }

    /// <summary>
    /// Builds a comparison with exactly twelve keys, 1 through 12, for filter.Year: for each month,
    /// the collected total from GetCollectionTrendsAsync and the summed budget amount, wrapped in a
    /// single-element list. Collections still pass through the trend filters, including the date
    /// range, so a month outside that range reads as zero collected.
    /// </summary>
    public async Task<Dictionary<int, List<MonthlyRevenue>>> GetCollectionTrendsVsBudgetsAsync(CollectionFilter filter)
    {
        var collections = await GetCollectionTrendsAsync(filter);
        // filter.Year must hold an integer string; int.Parse throws otherwise, including when it
        // is null.
        var year = int.Parse(filter.Year!);
        var budgetQuery = _context
            .Budgets
            .Where(x => x.Year == year);

        // RevenueCode is expected to be a Guid string here and is compared with budget RevenueID;
        // a value that is not a Guid makes Guid.Parse throw.
        if (filter.RevenueCode is not null)
        {
            budgetQuery = budgetQuery.Where(x => x.RevenueID == Guid.Parse(filter.RevenueCode));
        }

        // Unless OverallBudget is set, budgets are limited to those whose AgencyCode equals the
        // filter's RevenueOfficeId; with OverallBudget set, every agency's budget for the year is
        // summed.
        if (!filter.OverallBudget)
        {
            budgetQuery = budgetQuery.Where(x => x.AgencyCode == filter.RevenueOfficeId);
        }

        // Budgets are rebuilt through the constructor from six selected columns, and the Data
        // handed to RevenueBudgetModel.Load below is read from these rebuilt objects.
        var budgets = await budgetQuery
            .Select(bg => new Budget(
                    bg.RevenueID,
                    bg.RevenueName,
                    bg.Amount,
                    bg.Year,
                    bg.CreatedBy,
                    bg.AgencyCode
                )
            )
            .ToListAsync();

        // If monthly budget, aggregate across all records
        var decodedBudget = budgets.Select(u => new
        {
            User = u,
            Val = RevenueBudgetModel.Load(u.Data!)
        });

        // Maps month number to the budget summed over all decoded budgets; a budget whose
        // MonthlyAmounts is null adds nothing. Example: one budget with 100 for month 1 and 50 for
        // month 2, plus another with 30 for month 1, yields 130 for month 1 and 50 for month 2.
        var monthlyBudget = new Dictionary<int, decimal>();
        foreach (var budget in decodedBudget)
        {
            if (budget.Val!.MonthlyAmounts != null)
            {
                foreach (var kvp in budget.Val.MonthlyAmounts)
                {
                    // A month key is seeded with zero the first time it appears, so the addition
                    // below can accumulate.
                    if (!monthlyBudget.ContainsKey(kvp.Key))
                    {
                        monthlyBudget[kvp.Key] = 0;
                    }

                    monthlyBudget[kvp.Key] += kvp.Value;
                }
            }
        }

        var relevantRevenue = new Dictionary<int, List<MonthlyRevenue>>();

        for (var i = 1; i <= 12; i++)
        {
            // When the year has no trend entries, every month is 0; otherwise the month's total is
            // taken, and FirstOrDefault yields 0 for a month with no entry.
            var amount = collections.ContainsKey(year)
                ? collections[year].Where(x => x.NumericMonth == i).Select(x => x.CollectionAmount).FirstOrDefault()
                : 0M;

            // A month missing from the budget leaves expectedAmount at 0; budget month keys
            // outside 1 to 12 are never read.
            monthlyBudget.TryGetValue(i, out var expectedAmount);

            relevantRevenue[i] =
            [
                new MonthlyRevenue
                {
                    Month = i,
                    Amount = amount,
                    ExpectedAmount = expectedAmount
                }
            ];
        }

        return relevantRevenue.OrderBy(x => x.Key).ToDictionary();
    }

    /// <summary>
    /// Returns the filtered archive rows grouped by their stored Year value and keyed by that year
    /// string; no grouping by month takes place. Rows inside each year keep the order the query or
    /// cache returned. As in GetCollectionReportAsync, the cache shape omits office and LGA fields,
    /// and the rows are returned as cache objects rather than DTOs.
    /// </summary>
    public async Task<Dictionary<string, List<CollectionReportCache>>> GetCollectionsGroupByMonthsAsync(
        CollectionFilter filter)
    {
        const string cacheType = nameof(CollectionsReportArchive);
        // The getAll prefix keeps this list apart from the all and getAllGroup lists, which are
        // cached with the same type.
        var key = $"{cacheType}:getAll:{filter.RevenueOfficeId}:{filter.PayerId}" +
                  $":{filter.RevenueName}:{filter.PaymentStatus}:{filter.BankCode}:{filter.BranchCode}" +
                  $":{filter.RevenueOfficeId}:{filter.StartDate}-{filter.EndDate}";
        var data = await GetCachedData<List<CollectionReportCache>>(key);
        if (data == null)
        {
            // These filters match GetCollectionReportAsync, except that RevenueCode is not applied
            // here.
            var query = _context.CollectionsReportArchives.AsNoTracking().AsQueryable();

            if (filter.RevenueOfficeId != null)
            {
                query = query.Where(x => x.RevenueOfficeId == filter.RevenueOfficeId);
            }

            if (filter.PayerId != null)
            {
                query = query.Where(x => x.PayerID == filter.PayerId);
            }

            if (!string.IsNullOrWhiteSpace(filter.RevenueName))
            {
                query = query.Where(x => x.RevenueName == filter.RevenueName);
            }

            if (!string.IsNullOrWhiteSpace(filter.PaymentStatus))
            {
                query = query.Where(x => x.PaymentStatus == filter.PaymentStatus);
            }

            if (!string.IsNullOrWhiteSpace(filter.BankCode))
            {
                query = query.Where(x => x.BankCode == filter.BankCode);
            }

            if (!string.IsNullOrWhiteSpace(filter.BranchCode))
            {
                query = query.Where(x => x.BranchCode == filter.BranchCode);
            }

            if (filter.StartDate != null && filter.EndDate != null)
            {
                query = query.Where(x => x.PaymentDate >= filter.StartDate && x.PaymentDate < filter.EndDate);
            }

            var collections = new List<CollectionReportCache>();
            var queryResult = await query.ToListAsync();

            foreach (var entity in queryResult)
            {
                // Office and LGA columns are not copied, as in GetCollectionReportAsync.
                var collection = new CollectionReportCache
                {
                    Id = new PaymentId(
                        entity.Id.Value
                    ),
                    PaymentRefNumber = entity.PaymentRefNumber,
                    PaymentDate = entity.PaymentDate,
                    PaymentDateFormatted = entity.PaymentDateFormatted,
                    PayerID = entity.PayerID,
                    PayerName = entity.PayerName,
                    TelephoneNumber = entity.TelephoneNumber,
                    Amount = entity.Amount,
                    AmountFormatted = entity.AmountFormatted,
                    RevenueListID = entity.RevenueListID,
                    RevenueCode = entity.RevenueCode,
                    RevenueName = entity.RevenueName,
                    AgencyCode = entity.AgencyCode,
                    AgencyName = entity.AgencyName,
                    BranchListID = entity.BranchListID,
                    BranchCode = entity.BranchCode,
                    BranchName = entity.BranchName,
                    BankCode = entity.BankCode,
                    BankName = entity.BankName,
                    BankNameBranchName = entity.BankNameBranchName,
                    PaymentMethod = entity.PaymentMethod,
                    ChequeStatus = entity.ChequeStatus,
                    PaymentStatus = entity.PaymentStatus,
                    DateChequeReturned = entity.DateChequeReturned,
                    Month = entity.Month,
                    MonthName = entity.MonthName,
                    Year = entity.Year,
                    MonthYear = entity.MonthYear,
                    ChannelName = entity.ChannelName,
                    ChequeValueDate = entity.ChequeValueDate,
                    ReversalId = entity.ReversalId,
                    ReceiptNo = entity.ReceiptNo,
                    ControlNumber = entity.ControlNumber,
                    Provider = entity.Provider,
                    PayerAddress = entity.PayerAddress,
                    AgencyShortName = entity.AgencyShortName,
                    IsReversed = entity.IsReversed,
                    MerchantCode = entity.MerchantCode,
                    Channel = entity.Channel,
                    ProviderCode = entity.ProviderCode,
                    ChannelCode = entity.ChannelCode,
                    PayerUtin = entity.PayerUtin,
                    DratetraReceipt = entity.DratetraReceipt,
                    PayerType = entity.PayerType
                };
                collections.Add(collection);
            }

            await _cache.SetAsync(
                key,
                collections,
                new DistributedCacheEntryOptions
                {
                    AbsoluteExpirationRelativeToNow = TimeSpan.FromHours(_cacheSettings.DefaultCacheExpirationHours)
                }
            );

            // Groups by the Year column copied from the archive rather than by PaymentDate, so a
            // row's bucket depends on that stored column.
            var grouped = collections
                .GroupBy(c => c.Year)
                .ToDictionary(g => g.Key, g => g.ToList());
            return grouped;
        }

        // Cache-hit path groups the stored list the same way.
        var result = data
            .GroupBy(c => c.Year)
            .ToDictionary(g => g.Key, g => g.ToList());

        return result;
    }
}
