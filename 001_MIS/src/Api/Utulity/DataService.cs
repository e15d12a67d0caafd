/*
 * Serves mediator query results through a per-user in-memory cache. Each key is suffixed with the
 * current user's id, and a per-key semaphore lets only one caller at a time in this process run
 * the query on a miss. Results are stored with an absolute expiry, alongside a companion timestamp
 * entry. Both keys are registered in CacheKeyTracker so RemoveCache can evict them by prefix.
 * Responses carry X-Cache and X-Data-As-Of-Utc headers, and list results pass through DevExtreme's
 * DataSourceLoader when load options are given.
 */
using System.Collections.Concurrent;
using DevExtreme.AspNet.Data;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using MIS.Api.Helpers;
using MIS.Api.Utility;
using MIS.Application.Abstractions.Authentication;
using MIS.Domain.Abstractions;
using MIS.Infrastructure.Helpers;

namespace MIS.Api.Utulity;

public class DataService : IDataService
{
    /// <summary>
    /// Static, so all DataService instances in the process share one semaphore per user-scoped key.
    /// </summary>
    private static readonly ConcurrentDictionary<string, SemaphoreSlim> CacheLocks = new();
    private readonly IMemoryCache _memoryCache;
    private readonly ISender _sender;
    private readonly CacheKeyTracker _cacheKeyTracker;
    private readonly ILogger<DataService> _logger;
    private readonly IHttpContextAccessor _httpContextAccessor;
    private readonly int _shortCacheTime;
    private readonly string _userId;

    public DataService(
        IOptions<AppSettings> appSettings,
        IMemoryCache memoryCache,
        ISender sender,
        IUserContext userContext,
        CacheKeyTracker cacheKeyTracker,
        ILogger<DataService> logger,
        IHttpContextAccessor httpContextAccessor
    )
    {
        _memoryCache = memoryCache;
        _sender = sender;
        _cacheKeyTracker = cacheKeyTracker;
        _logger = logger;
        _httpContextAccessor = httpContextAccessor;

        // The user id is captured once at construction, so every key built by this instance
        // belongs to that user.
        _userId = userContext.UserId.ToString();
        // Clamped to at least one minute; a setting of 0 or -5 becomes 1.
        _shortCacheTime = Math.Max(1, appSettings.Value.CacheExpirationShortInMinute);
    }

    /// <summary>
    ///   Checks cache first for data.
    ///   If not found, fetches from the mediator using the query.
    ///   Caches the result from mediator for future calls.
    ///   Use when you expect a single object or nothing at all.
    /// </summary>
    /// <param name="cacheKey">Cache Key</param>
    /// <param name="query">Mediator Query</param>
    /// <param name="cancellationToken">Task cancellation token</param>
    /// <returns>Result from either cache or mediator</returns>
    public async Task<IActionResult> HandleObjectAsync<TQuery, TEntity>(string cacheKey, TQuery query,
        CancellationToken cancellationToken) where TQuery : class where TEntity : class
    {
        // For example, "orders" for user 42 becomes "orders-42".
        cacheKey = BuildUserCacheKey(cacheKey);
        _cacheKeyTracker.Add(cacheKey);
        // Both keys are registered before the lookup, even if the query later fails, so a prefix
        // such as "orders" matches "orders-42" and "orders-42:cached-at".
        _cacheKeyTracker.Add(BuildMetadataKey(cacheKey));
        // Stays true only when the first lookup hits; a value filled in by another caller during
        // the wait still reports MISS.
        var wasCacheHit = true;

        if (!_memoryCache.TryGetValue(cacheKey, out TEntity? data))
        {
            wasCacheHit = false;
            _logger.LogDebug("Cache miss for {CacheKey}", cacheKey);
            var cacheLock = CacheLocks.GetOrAdd(cacheKey, _ => new SemaphoreSlim(1, 1));
            // If cancellation throws here, the semaphore was never acquired, which is why the wait
            // sits outside the try/finally that releases it.
            await cacheLock.WaitAsync(cancellationToken);
            try
            {
                // Another caller may have filled the cache while we waited for this key's lock.
                if (!_memoryCache.TryGetValue(cacheKey, out data))
                {
                    var result = await _sender.Send(query, cancellationToken);
                    // Only an exact Result<TEntity> is accepted; anything else gives 400 and
                    // nothing is cached.
                    if (result is not Result<TEntity> returnData)
                    {
                        return new BadRequestObjectResult("Unexpected result type received.");
                    }

                    // Failures are returned without caching, so the next call runs the query
                    // again.
                    if (returnData.IsFailure)
                    {
                        return new BadRequestObjectResult(returnData);
                    }

                    data = returnData.Value;
                    SetCacheEntry(cacheKey, data);
                }
            }
            finally
            {
                cacheLock.Release();
            }
        }
        else
        {
            _logger.LogDebug("Cache hit for {CacheKey}", cacheKey);
        }

        // Both hits and misses are wrapped in a fresh success Result.
        var result1 = new Result<TEntity>(data, true, Error.None);
        result1.SetMessage("Successfully Retrieved");

        // Called after SetCacheEntry, so a miss reports the timestamp that was just stored.
        SetFreshnessHeaders(cacheKey, wasCacheHit);
        return new OkObjectResult(result1);
    }

    /// <summary>
    /// Works on the tracker passed in, not the injected one. An empty prefix evicts every tracked
    /// key. Matching is ordinal against the full user-scoped keys, so prefix "orders" evicts every
    /// user's entries for that key.
    /// </summary>
    public Task RemoveCache(CacheKeyTracker cacheKeyTracker, string prefix = "")
    {
        // The keys are copied into an array first, so removing them from the tracker inside the
        // loop does not disturb the enumeration.
        var keysToEvict = (!string.IsNullOrEmpty(prefix)
            ? cacheKeyTracker
                .GetKeysByPrefix(prefix)
            : cacheKeyTracker.AllKeys).ToArray();

        foreach (var cacheKey in keysToEvict)
        {
            _memoryCache.Remove(cacheKey);
            cacheKeyTracker.Remove(cacheKey);
        }

        _logger.LogInformation("Invalidated {CacheEntryCount} cache entries for prefix {CachePrefix}",
            keysToEvict.Length, prefix);

        // All work is synchronous; the Task only fits an async-shaped signature.
        return Task.CompletedTask;
    }

    /// <summary>
    ///   Checks cache first for data.
    ///   If not found, fetches from the mediator using the query, caches the result from
    ///   mediator for future calls and then load the data.
    ///   Use when you expect a list of items or no item at all.
    /// </summary>
    /// <param name="cacheKey">Cache Key</param>
    /// <param name="query">Mediator Query</param>
    /// <param name="cancellationToken">Task cancellation token</param>
    /// <param name="loadOptions">configuration for the DevExpress Load Options</param>
    /// <returns>Result from either cache or mediator loaded using DevExpress</returns>
    public async Task<IActionResult> HandleQueryAsync<TQuery, TEntity>(string cacheKey, TQuery query,
        CancellationToken cancellationToken, DataSourceLoadOptions? loadOptions = null)
        where TQuery : class
        where TEntity : class
    {
        cacheKey = BuildUserCacheKey(cacheKey);
        _cacheKeyTracker.Add(cacheKey);
        _cacheKeyTracker.Add(BuildMetadataKey(cacheKey));
        var wasCacheHit = true;

        if (!_memoryCache.TryGetValue(cacheKey, out IEnumerable<TEntity>? data))
        {
            wasCacheHit = false;
            _logger.LogDebug("Cache miss for {CacheKey}", cacheKey);
            var cacheLock = CacheLocks.GetOrAdd(cacheKey, _ => new SemaphoreSlim(1, 1));
            await cacheLock.WaitAsync(cancellationToken);
            try
            {
                // Another caller may have filled the cache while we waited for this key's lock.
                if (!_memoryCache.TryGetValue(cacheKey, out data))
                {
                    var result = await _sender.Send(query, cancellationToken);

                    // Each failure case comes before its unguarded case of the same type, because
                    // a failed Result would also match the unguarded pattern.
                    switch (result)
                    {
                        case Result<IEnumerable<TEntity>> returnData when returnData.IsFailure:
                            return new BadRequestObjectResult(returnData);
                        case Result<IEnumerable<TEntity>> returnData:
                            // ToList materializes the data, so the cache holds a list rather than
                            // a deferred query that would run again on each hit.
                            data = returnData.Value.ToList();
                            break;
                        case Result<IQueryable<TEntity>> { IsFailure: true } returnData2:
                            return new BadRequestObjectResult(returnData2);
                        case Result<IQueryable<TEntity>> returnData2:
                            data = returnData2.Value.ToList();
                            break;
                        case Result<List<TEntity>> { IsFailure: true } returnData3:
                            return new BadRequestObjectResult(returnData3);
                        case Result<List<TEntity>> returnData3:
                            data = returnData3.Value.ToList();
                            break;
                        default:
                            return new BadRequestObjectResult("Unexpected result type received.");
                    }

                    SetCacheEntry(cacheKey, data);
                }
            }
            finally
            {
                cacheLock.Release();
            }
        }
        else
        {
            _logger.LogDebug("Cache hit for {CacheKey}", cacheKey);
        }

        SetFreshnessHeaders(cacheKey, wasCacheHit);
        // The cached list is wrapped as IQueryable so DataSourceLoader can filter, sort and page
        // it in memory.
        return LoadData(data.AsQueryable(), loadOptions);
    }

    private string BuildUserCacheKey(string cacheKey)
    {
        return $"{cacheKey}-{_userId}";
    }

    private static string BuildMetadataKey(string cacheKey)
    {
        return $"{cacheKey}:cached-at";
    }

    /// <summary>
    /// Two entries are written, each with its own options object, so both expire about the same
    /// time after this moment.
    /// </summary>
    private void SetCacheEntry<T>(string cacheKey, T value)
    {
        var cacheEntryOptions = CreateCacheOptions();

        _memoryCache.Set(cacheKey, value, cacheEntryOptions);
        // Stored in UTC so the freshness header needs no time-zone conversion.
        _memoryCache.Set(BuildMetadataKey(cacheKey), DateTimeOffset.UtcNow, CreateCacheOptions());
    }

    private void SetFreshnessHeaders(string cacheKey, bool wasCacheHit)
    {
        var response = _httpContextAccessor.HttpContext?.Response;

        // Without a current HTTP request, such as in a background call, no headers are written.
        if (response is null)
        {
            return;
        }

        var metadataKey = BuildMetadataKey(cacheKey);
        // If the timestamp entry is absent, the current time is reported instead.
        var cachedAt = _memoryCache.TryGetValue(metadataKey, out DateTimeOffset storedAt)
            ? storedAt
            : DateTimeOffset.UtcNow;

        // The "O" format gives a round-trip ISO 8601 string with offset.
        response.Headers["X-Data-As-Of-Utc"] = cachedAt.ToString("O");
        response.Headers["X-Cache"] = wasCacheHit ? "HIT" : "MISS";
    }

    private MemoryCacheEntryOptions CreateCacheOptions()
    {
        // Absolute expiry removes the entry after _shortCacheTime minutes, however often it is
        // read.
        return new MemoryCacheEntryOptions()
            .SetAbsoluteExpiration(TimeSpan.FromMinutes(_shortCacheTime));
    }

    private static IActionResult LoadData<T>(IQueryable<T> query, DataSourceLoadOptions? loadOptions)
    {
        // With load options, DataSourceLoader applies filtering, sorting and paging. If it throws,
        // execution falls through to return the whole queryable wrapped in a success Result.
        if (loadOptions is not null)
        {
            try
            {
                var data = DataSourceLoader.Load(query, loadOptions);
                return new OkObjectResult(data);
            }
            catch
            {
                // ignored
            }
        }

        var result = new Result<IQueryable<T>>(query, true, Error.None);
        result.SetMessage("Successfully Retrieved");

        return new OkObjectResult(result);
    }
}
