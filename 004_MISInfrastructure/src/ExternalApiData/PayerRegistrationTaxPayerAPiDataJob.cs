/*
 * A Quartz job that runs the external-database tax agent import and then the tax payer import, one
 * after the other; if the agent import throws, the payer import is skipped.
 */
using MIS.Application.Abstractions.ExternalApiData;
using Quartz;

namespace MIS.Infrastructure.ExternalApiData
{
    public class PayerRegistrationTaxPayerAPiDataJob : IJob
    {
        private readonly IExternalApiDataService _externalApiDataService;

        public PayerRegistrationTaxPayerAPiDataJob(IExternalApiDataService externalApiDataService)
        {
            _externalApiDataService = externalApiDataService;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            await _externalApiDataService.ProcessTaxAgentFromExternalDBDataAsync();
            await _externalApiDataService.ProcessTaxPayerFromExternalDBDataAsync();
        }
    }
}
