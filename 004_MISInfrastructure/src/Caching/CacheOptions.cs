/*
 * Builds distributed-cache entry options with an absolute expiry counted from the moment of
 * storing, and falls back to one minute when no lifetime is given.
 */
using Microsoft.Extensions.Caching.Distributed;

namespace MIS.Infrastructure.Caching;

public static class CacheOptions
{
    /// <summary>
    /// Returns a fresh instance on each read, so callers never share one.
    /// </summary>
    public static DistributedCacheEntryOptions DefaultExpiration =>
        new DistributedCacheEntryOptions
        {
            AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(1)
        };

    public static DistributedCacheEntryOptions Create(TimeSpan? expiration)
    {
        if(expiration is null)
        {
            return DefaultExpiration;
        }
        return new DistributedCacheEntryOptions
        {
            AbsoluteExpirationRelativeToNow = expiration
        };
    }
}
