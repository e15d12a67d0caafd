/*
 * Reads and writes cache entries as UTF-8 JSON through the injected IDistributedCache. It also
 * offers read-through lookups that call a supplied loader when the key is missing and store what
 * the loader returns. Both loader overloads of GetAsync go through GetOrRetrieveAsync and differ
 * only in the entry options they pass; Options turns a minute count into those options.
 * Serialization uses System.Text.Json defaults in both directions, so a value comes back unchanged
 * only if it round-trips through them.
 */
using System.Text.Json;
using Microsoft.Extensions.Caching.Distributed;
using MIS.Application.Abstractions.Caching;

namespace MIS.Infrastructure.Caching;

/// <summary>
/// ICacheService over IDistributedCache, the values stored as JSON; keys are case sensitive.
/// </summary>
internal sealed class CacheService : ICacheService
{
    private readonly IDistributedCache _cache;

    public CacheService(IDistributedCache cache)
    {
        _cache = cache;
    }

    public async Task<T?> GetAsync<T>(string key, CancellationToken cancellationToken = default)
    {
        byte[]? bytes = await _cache.GetAsync(key, cancellationToken);
        // A missing key returns default(T), and for reference types that looks the same as an
        // entry holding a stored JSON null.
        return bytes is null ? default : JsonSerializer.Deserialize<T>(bytes);
    }

    /// <summary>
    /// No minutes are given, so options is null and a stored result gets
    /// CacheOptions.DefaultExpiration.
    /// </summary>
    public Task<T?> GetAsync<T>(string key, Func<string, Task<T>> retrieveData, CancellationToken cancellationToken = default) =>
        GetOrRetrieveAsync(key, retrieveData, null, cancellationToken);

    public Task<T?> GetAsync<T>(string key, Func<string, Task<T>> retrieveData, double minutes, CancellationToken cancellationToken = default) =>
        GetOrRetrieveAsync(key, retrieveData, Options(minutes), cancellationToken);

    public Task SetAsync<T>(string key, T value, TimeSpan? expiration = null, CancellationToken cancellationToken = default) =>
        _cache.SetAsync(key, JsonSerializer.SerializeToUtf8Bytes(value), CacheOptions.Create(expiration), cancellationToken);

    public async Task SetAsync<T>(string key, Func<string, Task<T>> retrieveData, double minutes, CancellationToken cancellationToken = default)
    {
        // Stores whatever the loader returns, null included, and waits for the loader before
        // writing. GetOrRetrieveAsync, by contrast, skips null results.
        T value = await retrieveData(key);
        await _cache.SetAsync(key, JsonSerializer.SerializeToUtf8Bytes(value), Options(minutes), cancellationToken);
    }

    public Task RemoveAsync(string key, CancellationToken cancellationToken = default) =>
        _cache.RemoveAsync(key, cancellationToken);

    private async Task<T?> GetOrRetrieveAsync<T>(string key, Func<string, Task<T>> retrieveData,
        DistributedCacheEntryOptions? options, CancellationToken cancellationToken)
    {
        byte[]? bytes = await _cache.GetAsync(key, cancellationToken);
        if (bytes is not null)
        {
            return JsonSerializer.Deserialize<T>(bytes);
        }

        T value = await retrieveData(key);
        // A null result is returned but not cached, so the next lookup for the key calls
        // retrieveData again. Nothing locks the key, so two lookups that miss at the same time
        // each run the loader, and the later write wins.
        if (value is not null)
        {
            await _cache.SetAsync(key, JsonSerializer.SerializeToUtf8Bytes(value), options ?? CacheOptions.DefaultExpiration, cancellationToken);
        }
        return value;
    }

    /// <summary>
    /// Fewer than zero minutes keeps the entry until it is removed.
    /// </summary>
    private static DistributedCacheEntryOptions Options(double minutes) =>
        minutes < 0 ? new DistributedCacheEntryOptions() : CacheOptions.Create(TimeSpan.FromMinutes(minutes));
}
