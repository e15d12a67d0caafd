/*
 * A Quartz job that, each time it fires, asks the injected service to set up the revenue office
 * budget; it passes on neither the job context nor its cancellation token.
 */
using MIS.Application.Abstractions.ExternalApiData;
using Quartz;

namespace MIS.Infrastructure.ExternalApiData
{
    public class SetupTaxOfficeMonthlyBudgetJob : IJob
    {
        private readonly IExternalApiDataService _externalApiDataService;

        public SetupTaxOfficeMonthlyBudgetJob(IExternalApiDataService externalApiDataService)
        {
            _externalApiDataService = externalApiDataService;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            await _externalApiDataService.SetupTaxOfficeMonthlyBudgetAsync();
        }
    }
}
