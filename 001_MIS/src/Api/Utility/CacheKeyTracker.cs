using System.Collections.Concurrent;

namespace MIS.Api.Utility;

/// <summary>
/// Tracks cache keys in a thread-safe manner for cache invalidation.
/// </summary>
/// <remarks>
/// IMemoryCache does not expose a built-in method to enumerate keys,
/// so this service maintains an in-memory registry of active cache keys.
/// </remarks>
/// <remarks>
/// Service lifetime: SINGLETON
/// This service maintains state in a thread-safe ConcurrentDictionary across all requests.
/// </remarks>
public class CacheKeyTracker
{
    /// <summary>
    /// Used as a concurrent set; the byte value is never read.
    /// </summary>
    private readonly ConcurrentDictionary<string, byte> _keys = new();

    /// <summary>
    /// Adds a cache key to the set.
    /// </summary>
    public void Add(string key)
    {
        // Adding a key that is already present does nothing.
        _keys.TryAdd(key, 0);
    }

    /// <summary>
    /// Removes a cache key from the set.
    /// </summary>
    public void Remove(string key)
    {
        // Removing an absent key does nothing.
        _keys.TryRemove(key, out _);
    }

    /// <summary>
    /// Gets all keys that start with the specified prefix.
    /// </summary>
    public IEnumerable<string> GetKeysByPrefix(string prefix)
    {
        // The match is ordinal and case-sensitive. The array is a snapshot, so callers may remove
        // keys while iterating.
        return _keys.Keys.Where(k => k.StartsWith(prefix, StringComparison.Ordinal)).ToArray();
    }

    /// <summary>
    /// Gets all keys in the set.
    /// </summary>
    public IReadOnlyCollection<string> AllKeys => _keys.Keys.ToArray();
}
