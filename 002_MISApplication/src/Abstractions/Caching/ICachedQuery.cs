/*
 * Gives a query a cache key and an optional expiration for its result.
 */
namespace MIS.Application.Abstractions.Caching;

public interface ICachedQuery
{
    string CacheKey { get; }

    TimeSpan? Expiration { get; }
}
