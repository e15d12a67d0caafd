using MIS.Application.Abstractions.Caching;

namespace MIS.Infrastructure.Repositories;

internal static class CacheServiceExtensions
{
    /// <summary>
    /// Runs a database read whose result the caller filters or stores in the cache.
    /// </summary>
    public static Task<T> ExcuteCacheReaderFromDb<T>(this ICacheService cacheService, Func<Task<T>> readFromDb)
        => readFromDb();
}
