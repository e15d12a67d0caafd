namespace MIS.Application.Abstractions.Caching;

/// <summary>
/// Key and value cache abstraction; the interface leaves key case sensitivity to the
/// implementation.
/// </summary>
public interface ICacheService
{
    /// <summary>
    /// Retrieves a value from the cache with the specified key.
    /// </summary>
    /// <param name="key">The key, it can be caseSensitive or not.</param>
    /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation</param> 
    /// <typeparam name="T">The type of the object to retrieve.</typeparam>
    /// <returns>The cached value associated with the specified key.</returns>
    Task<T?> GetAsync<T>(
        string key,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Retrieves a value from the cache or fetches it using the specified data retrieval function if not found.
    /// </summary>
    /// <param name="key">The cache key.</param>
    /// <param name="retrieveData">A function to retrieve the data if it is not present in the cache.</param>
    /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation</param> 
    /// <typeparam name="T">The type of the object to retrieve.</typeparam>
    /// <returns>The cached value associated with the specified key, or the retrieved data if not found in the cache.</returns>
    Task<T?> GetAsync<T>(
        string key,
        Func<string, Task<T>> retrieveData,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Inserts a value into cache  with the specified key.
    /// </summary>
    /// <param name="key">The key, it can be casesensitive or no.</param>
    /// <param name="value">The object to store in the cache.</param>
    /// <param name="expiration">The cache expiration time</param>
    /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation</param> 
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    Task SetAsync<T>(
        string key,
        T value,
        TimeSpan? expiration = null,
        CancellationToken cancellationToken = default);


    /// <summary>
    /// Retrieves a value from the cache or fetches it using the specified data retrieval function if not found within the given timeout.
    /// </summary>
    /// <param name="key">The cache key.</param>
    /// <param name="retrieveData">A function to retrieve the data if it is not present in the cache.</param>
    /// <param name="minutes">Time interval before the entry expires, if minutes is less than zero, entry will be cached forever</param>
    /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation</param> 
    /// <typeparam name="T">The type of the object to retrieve.</typeparam>
    /// <returns>The cached value associated with the specified key, or the retrieved data if not found in the cache.</returns>
    Task<T?> GetAsync<T>(
        string key,
        Func<string, Task<T>> retrieveData,
        double minutes,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Inserts a value into cache within the given timeout.
    /// </summary>
    /// <param name="key">The key, it can be casesensitive or no.</param>
    /// <param name="retrieveData">A function to retrieve the data if it is not present in the cache.</param>
    /// <param name="minutes">Time interval before the entry expires, if minutes is less than zero, entry will be cached forever</param>
    /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation</param> 
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    Task SetAsync<T>(
        string key,
        Func<string, Task<T>> retrieveData,
        double minutes,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Removes a value from cache with the specified key.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation</param> 
    /// <returns></returns>
    Task RemoveAsync(
        string key, CancellationToken cancellationToken = default);
}
