/*
 * Keeps a cache table of payment collections in the application database, filled from the provider
 * database, and answers filtered queries over it. SaveCollectionReportsAsync reads current
 * payments from the provider context. It deletes cached rows that match reversal ids, then inserts
 * new payments or updates existing ones, and writes everything with one save through the unit of
 * work. CollectionReportsLocal builds a composable query over the cache table and projects it to
 * DTOs. FilterTableCacheResult loads the cache table through the cache service under a key built
 * from the filters, and FilterCacheResult filters DTOs in memory. Both filter methods that see
 * RevenueOfficeId overwrite AgencyLocations on the filter object the caller passed in.
 */
using Dapper;
using EFCore.BulkExtensions;
using MIS.Application.Abstractions.Caching;
using MIS.Domain.Abstractions;
using MIS.Domain.Budgets.RevenueBudget;
using MIS.Domain.CacheDBStrategy.Collections;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.Collections.CollectionsReportArchive;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.Shared;
using MIS.Infrastructure.Contexts;
using MIS.Infrastructure.Helpers;
using MIS.Infrastructure.Repositories;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Microsoft.Extensions.Localization;
using System.Threading;
using System.Security.Claims;

namespace MIS.Infrastructure.Repositories;
internal partial class CollectionReportRepository : Repository<CollectionsReportArchive, PaymentId>, ICollectionReportRepository
{
    /// <summary>
    /// Payments are read from CollectionProviderDbContext, while the cache and archive sets below
    /// belong to ApplicationDbContext, so the two sides are tracked and saved by different
    /// contexts.
    /// </summary>
    private readonly DbSet<CollectionReport> _collectionReports;
    private readonly DbSet<PaymentMethod> _paymentMethods;
    private readonly DbSet<CollectionReportCache> _collectionReportCaches;
    private readonly ITaxpayerPayerRegArchiveRepository _payerService;
    private readonly ICacheService _cacheService;
    private readonly ILogger<CollectionReportRepository> _logger;
    private readonly IRevenueBudgetRepository _revenueBudgetRepo;
    private readonly DbSet<CollectionsReportArchive> _collectionsReportArchive;
    /// <summary>
    /// Built once in the constructor but only run when enumerated. A payment counts as active when
    /// IsReversed is null or false.
    /// </summary>
    private readonly IQueryable<CollectionReport> _activeCollectionReports;
    private readonly IOptions<AppSettings> _appSettings;
    private readonly IUnitOfWork _unitOfWork;
    /// <summary>
    /// A missing or non-numeric HeadquaterId setting gives 0. For example, "12" becomes 12 and "HQ"
    /// becomes 0.
    /// </summary>
    private int headquarterRevenuneOfficeId;
    private string headquaterName = "";
    private string cacheGKey = "_Collections_Cache_";

    public CollectionReportRepository(IRevenueBudgetRepository revenueBudgetRepo,
    ILogger<CollectionReportRepository> logger,
    CollectionProviderDbContext dbContext,
    IOptions<AppSettings> appSettings,
    ApplicationDbContext AppDbContext,
    ITaxpayerPayerRegArchiveRepository payerService,
    ICacheService cacheService,
    IUnitOfWork unitOfWork)
    : base(AppDbContext)
    {
        _revenueBudgetRepo = revenueBudgetRepo;
        _logger = logger;
        _collectionReports = dbContext.Set<CollectionReport>();
        _paymentMethods = dbContext.Set<PaymentMethod>();
        _payerService = payerService;
        _appSettings = appSettings;
        _collectionsReportArchive = AppDbContext.Set<CollectionsReportArchive>();
        _collectionReportCaches = AppDbContext.Set<CollectionReportCache>();
        _unitOfWork = unitOfWork;
        _cacheService = cacheService;

        _activeCollectionReports = _collectionReports.Where(x => x.IsReversed == null || x.IsReversed == false);
        headquarterRevenuneOfficeId = int.TryParse(_appSettings.Value.HeadquaterId, out var id) ? id : 0;
        headquaterName = _appSettings.Value.HeadquaterName;
    }
    /// <summary>
    /// Uses the enum's numeric value as the event id and its name as the event name, so log entries
    /// can be filtered by either.
    /// </summary>
    private EventId GetEventId(LogFunction logFunction)
    {
        return new EventId((int)logFunction, logFunction.ToString());
    }
    /// <summary>
    /// Refreshes the local cache table from the provider database: reversed payments leave the
    /// cache, and current payments with a revenue code and a positive amount are added or updated.
    /// Errors are logged and not rethrown, so callers cannot tell a failed run from a successful
    /// one.
    /// </summary>
    public async Task SaveCollectionReportsAsync(CancellationToken cancellationToken)
    {
        try
        {
            // Only active payments that have a revenue code and an amount above zero reach the
            // cache. The newest-first order affects only the order in which new rows are added.
            var records = await _activeCollectionReports.AsNoTracking()
                .Where(x => x.RevenueCode != null && x.Amount > 0)
                .OrderByDescending(x => x.PaymentDate)
                .ToListAsync(cancellationToken);
            _logger.LogInformation("_Total Records from collection report {records}", records.Count);

            // Reversal ids are taken from every provider row, reversed or not. Distinct runs in
            // memory after the list is fetched, not in SQL.
            var reversalIds = (await _collectionReports.AsNoTracking()
                .Where(x => x.ReversalId != null && x.Amount > 0)
                .Select(x => x.ReversalId)
                .ToListAsync(cancellationToken)).Distinct().ToList();
            // These rows are tracked, so RemoveRange turns them into deletes at the save below. A
            // cached row goes when its PaymentRefNumber equals any reversal id.
            var reversed = await _collectionReportCaches.Where(x => reversalIds.Contains(x.PaymentRefNumber)).ToListAsync(cancellationToken);
            _collectionReportCaches.RemoveRange(reversed);
            _logger.LogInformation("_Total Record Reversed from collection report {reversalIds}", reversed.Count);

            // Loads the whole cache table as tracked entities keyed by Id, so changes made in the
            // loop become updates at save time. Rows queued for removal above are still in the
            // table until the save, so they are loaded here as well.
            var cached = await _collectionReportCaches.ToDictionaryAsync(x => x.Id, cancellationToken);
            foreach (var e in records)
            {
                // A payment with no date is stored as DateTime.MinValue, which gives month 1, year
                // 1 and "0001-01-01" in the derived columns.
                var paymentDate = e.PaymentDate ?? DateTime.MinValue;
                if (!cached.TryGetValue(e.Id, out var cache))
                {
                    // The cache columns are required text, so a missing value is stored as "".
                    cache = new CollectionReportCache(e.Id, e.PaymentRefNumber ?? "", paymentDate, paymentDate.ToString("yyyy-MM-dd"),
                        e.PayerID ?? "", e.PayerName ?? "", e.TelephoneNumber ?? "", e.Amount ?? 0, (e.Amount ?? 0).ToString("N2"), e.RevenueId ?? 0,
                        e.RevenueCode ?? "", e.RevenueName ?? "", e.AgencyCode ?? "", e.AgencyName ?? "", e.BranchId ?? 0, e.BranchCode ?? "",
                        e.BranchName ?? "", e.BankCode ?? "", e.BankName ?? "", $"{e.BankName} {e.BranchName}".Trim(),
                        e.PaymentMethodCode?.Value ?? "", "", e.ValueStatus ?? "", null, paymentDate.Month, paymentDate.ToString("MMMM"),
                        paymentDate.Year, paymentDate.ToString("MMM yyyy"), "", e.ValueDate, e.ReversalId ?? "", e.ReceiptNo ?? "",
                        e.ControlNumber ?? "", e.ColProviderCode?.Value ?? "", e.PayerAddress ?? "", e.AgencyCode ?? "",
                        e.IsReversed == true, e.MerchantCode?.Value ?? "", e.ChannelCode?.Value ?? "", e.ColProviderCode?.Value ?? "",
                        e.ChannelCode?.Value ?? "", e.PayerUtin ?? "", e.DratetraReceipt ?? "", "", "", e.PaymentBalance, "", "");
                    _collectionReportCaches.Add(cache);
                    // Adding the new entity to the dictionary means a second record with the same
                    // Id takes the update branch and is not inserted twice.
                    cached[e.Id] = cache;
                }
                else
                {
                    // Only the amount, status and reversal flag are refreshed. All other cached
                    // columns keep the values written when the row was first inserted.
                    cache.Amount = e.Amount ?? 0;
                    cache.PaymentStatus = e.ValueStatus ?? "";
                    cache.IsReversed = e.IsReversed == true;
                }
            }
            // The deletes, inserts and updates are written together by a single save. If it
            // throws, the catch only logs the message and the exception does not reach the caller.
            await _unitOfWork.SaveChangesAsync(cancellationToken);
            _logger.LogInformation("_Total collection report recorded {recordCount}", records.Count);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex.Message);
        }
    }

    /// <summary>
    /// Writes the rows with a bulk insert on the base context instead of Add and SaveChanges, so
    /// the inserted entities are not tracked.
    /// </summary>
    private async Task AddRangeAsync(IEnumerable<CollectionReportCache> newData)
    {
        await DbContext.BulkInsertAsync(newData);
    }
    private IEnumerable<CollectionReportDto> FilterCacheResult(IEnumerable<CollectionReportDto> collectionReportDtos, CollectionFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter)
    {
        // Each condition passes every row when its filter field is null, blank or empty. For
        // example, a blank RevenueCode keeps all revenue codes. The date and year bounds are
        // inclusive, and NotAgencyCodes and AgencyCodes can both apply at once.
        IEnumerable<CollectionReportDto> _results = collectionReportDtos
   #region Advanced Search for Cache Table results filter
       .Where(x => string.IsNullOrWhiteSpace(filter.RevenueCode) || x.RevenueCode == filter.RevenueCode)
       .Where(x => string.IsNullOrWhiteSpace(filter.PaymentRefNumber) || x.PaymentRefNumber == filter.PaymentRefNumber)
       .Where(x => filter.NotAgencyCodes == null || filter.NotAgencyCodes.Length <= 0 || !filter.NotAgencyCodes.Contains(x.AgencyCode))
       .Where(x => filter.AgencyCodes == null || filter.AgencyCodes.Length <= 0 || filter.AgencyCodes.Contains(x.AgencyCode))
       .Where(x => !filter.StartDate.HasValue || x.PaymentDate >= filter.StartDate!.Value)
       .Where(x => !filter.EndDate.HasValue || x.PaymentDate <= filter.EndDate!.Value)
       .Where(x => !filter.FromYear.HasValue || x.PaymentDate.Year >= filter.FromYear)
       .Where(x => !filter.ToYear.HasValue || x.PaymentDate.Year <= filter.ToYear)
       #endregion
       ;

        // When RevenueOfficeId is set, AgencyLocations is replaced with a one-item array of its
        // text, discarding any locations the caller gave. For example, office 42 becomes ["42"].
        // The change is made on the caller's filter object.
        if (taxPayerArchiveFilter.RevenueOfficeId != null)
        {
            taxPayerArchiveFilter.AgencyLocations = taxPayerArchiveFilter.AgencyLocations ?? new List<string>().ToArray();
            taxPayerArchiveFilter.AgencyLocations = [$"{taxPayerArchiveFilter.RevenueOfficeId.Value}"];
        }
        if (taxPayerArchiveFilter.AgencyLocations != null && taxPayerArchiveFilter.AgencyLocations?.Length > 0)
        {
            // The DTO's RevenueOfficeId is compared as text against the location strings.
            _results = _results.Where(t => taxPayerArchiveFilter.AgencyLocations.Contains(t.RevenueOfficeId));
        }
        // AgentUtins and AgentUtin are combined with AND when both are given, so a row must match
        // the single UTIN and also appear in the list.
        if (taxPayerArchiveFilter.AgentUtins != null && taxPayerArchiveFilter.AgentUtins.Count > 0)
        {
            _results = _results.Where(t => taxPayerArchiveFilter.AgentUtins.Contains(t.PayerID));
        }
        if (!string.IsNullOrWhiteSpace(taxPayerArchiveFilter.AgentUtin))
        {
            _results = _results.Where(t => t.PayerID == taxPayerArchiveFilter.AgentUtin);
        }

        // ToList runs the deferred conditions now, while the filter objects still hold the values
        // seen above.
        return _results.ToList();
    }

    private async Task<IEnumerable<CollectionReportCache>> FilterTableCacheResult(CollectionFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter)
    {
        // The expiry comes from settings and is given in minutes.
        var cacheExpiration = _appSettings.Value.CacheExpirationShortInMinute;

        string cacheKey = "CollectionQuery_";

        List<string> keyList = new List<string>();
        #region Advanced Search for Cache Table results filter
        if (!string.IsNullOrWhiteSpace(filter.RevenueCode))
        {
            keyList.Add("RevenueCode=" + filter.RevenueCode);
        }

        if (!string.IsNullOrWhiteSpace(filter.PaymentRefNumber))
        {
            keyList.Add("PaymentRefNumber=" + filter.PaymentRefNumber);
        }

        if (filter.AgencyCodes != null && filter.AgencyCodes.Length > 0)
        {
            keyList.Add("AgencyCode=" + string.Join(",", filter.AgencyCodes));
        }
        if (filter.StartDate != null)
        {
            keyList.Add("StartDate=" + filter.StartDate.Value.ToString("yyyy-MM-dd"));
        }

        if (filter.EndDate != null)
        {
            keyList.Add("EndDate=" + filter.EndDate.Value.ToString("yyyy-MM-dd"));
        }
        #endregion

        #region Additional Filter
        if (taxPayerArchiveFilter.RevenueOfficeId != null)
        {
            keyList.Add($"RevenueOfficeId={taxPayerArchiveFilter.RevenueOfficeId.Value}");
        }
        if (taxPayerArchiveFilter.AgencyLocations != null && taxPayerArchiveFilter.AgencyLocations.Any())
        {
            keyList.Add("AgencyLocations=" + string.Join(",", taxPayerArchiveFilter.AgencyLocations));
        }
        if (taxPayerArchiveFilter.AgentUtins != null && taxPayerArchiveFilter.AgentUtins.Any())
        {
            keyList.Add("AgentUtins=" + string.Join(",", taxPayerArchiveFilter.AgentUtins));
        }
        if (!string.IsNullOrWhiteSpace(taxPayerArchiveFilter.AgentUtin))
        {
            keyList.Add("AgentUtin=" + taxPayerArchiveFilter.AgentUtin);
        }
        #endregion


        // Only filters that have a value appear in the key, in a fixed order. For example,
        // RevenueCode R1 and AgentUtin A give "CollectionQuery_RevenueCode=R1_AgentUtin=A", and no
        // filters give "CollectionQuery_". NotAgencyCodes, FromYear and ToYear do not take part in
        // the key.
        string key = $"{cacheKey}{string.Join("_", keyList)}";

        // The factory runs only when the key is not already cached. It loads the entire cache
        // table regardless of the filter values, so the returned list is not narrowed by them.
        var result = await _cacheService.GetAsync<List<CollectionReportCache>>(key, async _ =>
        {
            List<CollectionReportCache> _records = await _collectionReportCaches.AsNoTracking().ToListAsync();
            foreach (var item in _records)
            {
                // Qualifying rows get RecordCount set to the total number of rows loaded, not to a
                // per-row figure.
                if (item.LgaId is not null && item.ReversalId is null && item.PaymentStatus is not null)
                {
                    item.RecordCount = _records.Count();
                }
            }

            return _records;
        }, cacheExpiration);
        return result;
    }
    /// <summary>
    /// Returns a query that nothing has run yet. The conditions are translated to SQL when the
    /// caller enumerates it, so the caller can add paging or more conditions first. Unlike
    /// FilterCacheResult, this version also filters by PayerType.
    /// </summary>
    public IQueryable<CollectionReportDto> CollectionReportsLocal(CollectionFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter)
    {
        var records = _collectionReportCaches.AsQueryable()
.Where(x => string.IsNullOrWhiteSpace(filter.RevenueCode) || x.RevenueCode == filter.RevenueCode)
.Where(x => string.IsNullOrWhiteSpace(filter.PayerType) || x.PayerType == filter.PayerType)
.Where(x => string.IsNullOrWhiteSpace(filter.PaymentRefNumber) || x.PaymentRefNumber == filter.PaymentRefNumber)
.Where(x => filter.NotAgencyCodes == null || filter.NotAgencyCodes.Length <= 0 || !filter.NotAgencyCodes.Contains(x.AgencyCode))
.Where(x => filter.AgencyCodes == null || filter.AgencyCodes.Length <= 0 || filter.AgencyCodes.Contains(x.AgencyCode))
.Where(x => !filter.StartDate.HasValue || x.PaymentDate >= filter.StartDate!.Value)
.Where(x => !filter.EndDate.HasValue || x.PaymentDate <= filter.EndDate!.Value)
.Where(x => !filter.FromYear.HasValue || x.PaymentDate.Year >= filter.FromYear)
.Where(x => !filter.ToYear.HasValue || x.PaymentDate.Year <= filter.ToYear)

;

        if (taxPayerArchiveFilter.RevenueOfficeId != null)
        {
            // As in FilterCacheResult, a set RevenueOfficeId replaces AgencyLocations on the
            // caller's filter object with its own value as a one-item array.
            taxPayerArchiveFilter.AgencyLocations = [$"{taxPayerArchiveFilter.RevenueOfficeId.Value}"];
        }
        if (taxPayerArchiveFilter.AgencyLocations != null && taxPayerArchiveFilter.AgencyLocations?.Length > 0)
        {
            // RevenueOfficeId is converted to text inside the query so it can be compared with the
            // string locations.
            records = records.Where(t => taxPayerArchiveFilter.AgencyLocations.Contains(t.RevenueOfficeId.ToString()));
        }
        if (taxPayerArchiveFilter.AgentUtins != null && taxPayerArchiveFilter.AgentUtins.Count > 0)
        {
            records = records.Where(t => taxPayerArchiveFilter.AgentUtins.Contains(t.PayerID));
        }
        if (!string.IsNullOrWhiteSpace(taxPayerArchiveFilter.AgentUtin))
        {
            records = records.Where(t => t.PayerID == taxPayerArchiveFilter.AgentUtin);
        }


        // Because the projection is part of the query, only the listed cache columns are selected
        // from the database.
        return records.Select(e => new CollectionReportDto
        {
            RevenueOfficeId = e.RevenueOfficeId,
            RevenueOfficeName = e.RevenueOfficeName,
            LgaId = e.LgaId,
            LgaName = e.LgaName,
            PaymentId = e.Id.Value,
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
            PaymentMethod = e.PaymentMethod,
            PaymentStatus = e.PaymentStatus,
            DateChequeReturned = e.DateChequeReturned,
            Month = e.Month,
            MonthName = e.MonthName,
            Year = e.Year,
            MonthYear = e.MonthYear,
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
            PayerUtin = e.PayerUtin,
            DratetraReceipt = e.DratetraReceipt,
            PayerType = e.PayerType
        }).AsQueryable();

    }
}
