/*
 * Logs how long each MediatR request takes to pass through the rest of the pipeline and its
 * handler, in milliseconds at Information level. The log call sits in a finally block, so a
 * duration is written even when the handler throws.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace MIS.Application.Abstractions.Behaviors;

public class TimingBehavior<TRequest, TResponse>: IPipelineBehavior<TRequest, TResponse>
    where TRequest : IRequest<TResponse>
{
    private readonly ILogger<TRequest> _logger;

    public TimingBehavior(ILogger<TRequest> logger)
    {
        _logger = logger;
    }

    public async Task<TResponse> Handle(TRequest request, RequestHandlerDelegate<TResponse> next, CancellationToken cancellationToken)
    {
         // CallerMemberName fills {Member} from this call site, so it always logs "Handle"; the
         // request type shows only through the ILogger<TRequest> category.
         return await LogExecutionDuration(() => next());
    }

    private async Task<TResult> LogExecutionDuration<TResult>(Func<Task<TResult>> func, [CallerMemberName] string member = "")
    {
        Stopwatch stopwatch = Stopwatch.StartNew();

        try
        {
            return await func();
        }
        finally
        {
            stopwatch.Stop();
            _logger.LogInformation("Execution duration for {Member} takes {ElapsedMilliseconds}ms", member, stopwatch.ElapsedMilliseconds);
        }
    }
}
