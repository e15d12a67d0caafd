/*
 * Runs in the MediatR pipeline for every request that is a cached query. It looks up the query's
 * cache key first and returns a stored response when one is found. Otherwise it runs the rest of
 * the pipeline and stores the response under that key with the query's expiration.
 */
using MIS.Application.Abstractions.Caching;
using MediatR;
using Microsoft.Extensions.Logging;
using MIS.Domain.Abstractions;

namespace MIS.Application.Abstractions.Behaviors;

internal sealed class QueryCachingBehavior<TRequest, TResponse> 
    : IPipelineBehavior<TRequest, TResponse>
    where TRequest : ICachedQuery
    where TResponse : Result
{
    private readonly ICacheService _cacheService;
    private readonly ILogger<QueryCachingBehavior<TRequest, TResponse>> _logger;

    public QueryCachingBehavior(
        ICacheService cacheService,
        ILogger<QueryCachingBehavior<TRequest, TResponse>> logger)
    {
        _cacheService = cacheService;
        _logger = logger;
    }

    public async Task<TResponse> Handle(
        TRequest request,
        RequestHandlerDelegate<TResponse> next,
        CancellationToken cancellationToken)
    {
        TResponse? cachedResult =
            await _cacheService.GetAsync<TResponse>(request.CacheKey, cancellationToken);

        string name = typeof(TRequest).Name;

        if (cachedResult is not null)
        {
            _logger.LogInformation("Cache hit for {Query}", name);

            return cachedResult;
        }

        _logger.LogInformation("Cache miss for {Query}", name);

        TResponse result = await next();

        // Failed results are never stored, so a later call runs the handler again instead of
        // replaying the failure until the entry expires.
        if (result.IsSuccess)
        {
            await _cacheService.SetAsync(request.CacheKey, result, request.Expiration, cancellationToken);
        }

        return result;
    }
}
