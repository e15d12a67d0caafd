using Microsoft.AspNetCore.Mvc;
using MIS.Api.Helpers;
using MIS.Api.Utility;

namespace MIS.Api.Utulity;

/// <summary>
/// What the controllers call on DataService: cached reads through the mediator and cache eviction.
/// </summary>
public interface IDataService
{
    Task<IActionResult> HandleObjectAsync<TQuery, TEntity>(string cacheKey, TQuery query,
        CancellationToken cancellationToken) where TQuery : class where TEntity : class;

    Task<IActionResult> HandleQueryAsync<TQuery, TEntity>(string cacheKey, TQuery query,
        CancellationToken cancellationToken, DataSourceLoadOptions? loadOptions = null) where TQuery : class where TEntity : class;

    Task RemoveCache(CacheKeyTracker cacheKeyTracker, string prefix = "");
}
