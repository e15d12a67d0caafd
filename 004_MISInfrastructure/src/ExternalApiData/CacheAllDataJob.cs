using MIS.Application.Abstractions.ExternalApiData;
using Quartz;

namespace MIS.Infrastructure.ExternalApiData
{
    /// <summary>
    /// Quartz job that fills the Cache.* tables: runs the steps AppSettings.CacheExecutionFlag selects.
    /// </summary>
    [DisallowConcurrentExecution]
    public class CacheAllDataJob : IJob
    {
        private readonly IExternalApiDataService _externalApiDataService;

        public CacheAllDataJob(IExternalApiDataService externalApiDataService)
        {
            _externalApiDataService = externalApiDataService;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            await _externalApiDataService.CacheAllDataAsync(context.CancellationToken);
        }
    }
}
