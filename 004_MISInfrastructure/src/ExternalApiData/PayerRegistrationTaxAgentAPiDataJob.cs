/*
 * A Quartz job that, each time it fires, runs the external-database tax payer import through the
 * injected service; it does not use the job context.
 */
using MIS.Application.Abstractions.ExternalApiData;
using Quartz;

namespace MIS.Infrastructure.ExternalApiData
{
    public class PayerRegistrationTaxAgentAPiDataJob : IJob
    {
        private readonly IExternalApiDataService _externalApiDataService;

        public PayerRegistrationTaxAgentAPiDataJob(IExternalApiDataService externalApiDataService)
        {
            _externalApiDataService = externalApiDataService;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            await _externalApiDataService.ProcessTaxPayerFromExternalDBDataAsync();
        }
    }
}
