/*
 * Declares parameterless jobs that import tax agent, taxpayer and collection data, set up monthly
 * budgets, and cache data.
 */
namespace MIS.Application.Abstractions.ExternalApiData;

public interface IExternalApiDataService
{
    Task ProcessTaxAgentDataAsync();
    Task ProcessTaxPayerDataAsync();
    Task ProcessTaxAgentFromExternalDBDataAsync();
    Task ProcessTaxPayerFromExternalDBDataAsync();
    Task ProcessCollectionReportFromExternalDBDataAsync();
    Task SetupTaxOfficeMonthlyBudgetAsync();
    Task CacheAllDataAsync(CancellationToken cancellationToken = default);
}
