using MediatR;
using Microsoft.Extensions.Logging;
using MIS.Domain.Abstractions;

namespace MIS.Application.Abstractions.Behaviors;

/// <summary>
/// Logs each request's start, and its failure: a thrown exception or a failed Result.
/// </summary>
internal sealed class LoggingBehavior<TRequest, TResponse> : IPipelineBehavior<TRequest, TResponse>
    where TRequest : IRequest<TResponse>
{
    private readonly ILogger<LoggingBehavior<TRequest, TResponse>> _logger;

    public LoggingBehavior(ILogger<LoggingBehavior<TRequest, TResponse>> logger)
    {
        _logger = logger;
    }

    public async Task<TResponse> Handle(TRequest request, RequestHandlerDelegate<TResponse> next,
        CancellationToken cancellationToken)
    {
        string name = typeof(TRequest).Name;
        try
        {
            _logger.LogInformation("Executing request {Request}", name);
            TResponse response = await next();
            if (response is Result { IsFailure: true } result)
            {
                _logger.LogWarning("Request {Request} failed with {Error}", name, result.Error);
            }
            return response;
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Request {Request} threw", name);
            throw;
        }
    }
}
