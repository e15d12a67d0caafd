/*
 * Declares the payer-registration service, which has three groups of members. Dashboard reads are
 * scoped by an optional date range and agency locations. Archive operations save, query or
 * download taxpayer and tax-agent registrations. Synchronous reports are scoped by required dates,
 * agency codes and locations. The trend members repeat those on IMetricsRepository by name and
 * parameter types.
 */
using MIS.Application.DTOs;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;

namespace MIS.Application.PayerRegistration;

public interface IPayerService
{
    Task<SummaryDTO> GetSummaryAsync(
        DateTime? startDate,
        DateTime? endDate,
        string[] agencyLocations
    );
    Task<List<LgaSummaryDTO>> GetLgaSummariesAsync(
        DateTime? startDate,
        DateTime? endDate,
        string[] agencyLocations
    );

    Task<PayerTypeDistributionDTO> GetPayerTypeDistributionAsync(
        DateTime? startDate,
        DateTime? endDate,
        string[] agencyLocations
    );

    Task<PayerLocationDistributionDTO> GetPayerLocationDistributionAsync(
        DateTime? startDate,
        DateTime? endDate,
        string[] agencyLocations
    );

    Task<RegistrationHistoryDTO> GetRegistrationHistoryAsync(
        DateTime? startDate,
        DateTime? endDate,
        string[] agencyLocations
    );

    /// <summary>
    /// Uses the same scope as the summary members, narrowed further to the single LGA given by
    /// lgaId.
    /// </summary>
    Task<List<PayerDetailDTO>> GetPayerDetailsByLgaAsync(
        string lgaId,
        DateTime? startDate,
        DateTime? endDate,
        string[] agencyLocations
    );
    /// <summary>
    /// Takes a cancellation token, so a caller can stop the save part-way; taxpayer and tax-agent
    /// registrations are saved by separate calls.
    /// </summary>
    Task SaveTaxPayerRegsAsync(CancellationToken cancellationToken);

    Task SaveTaxAgentRegsAsync(CancellationToken cancellationToken);

    /// <summary>
    /// otherPropsNeeded is optional and defaults to false. The IQueryable result lets callers keep
    /// composing the query before it runs.
    /// </summary>
    Task<IQueryable<TaxPayerArchiveResult>> GetFilteredTaxPayerArchivesAsync(TaxPayerArchiveFilter filter, bool otherPropsNeeded = false);

    Task<List<TaxPayerArchiveResult>> GetRelevantTaxPayersArchivesAsync(TaxPayerArchiveFilter filter);

    /// <summary>
    /// The UTINs arrive as a HashSet, so a repeated UTIN cannot be requested twice in one call.
    /// </summary>
    Task DownloadUnavailableTaxpayerData(HashSet<string> uTins);

    Task DownloadUnavailableTaxAgentData(HashSet<string> taxAgentUtins);

    Task<PayerRegistrationTrendDTO?> PayerRegistrationTrend(int year, string[] agencyLocations);
    Task<PayerRegistrationTrendsCompare?> PayerRegistrationYearTrend(int year, string[] agencyLocations);
    Task<PayerRegistrationTrendDTO?> PayerRegistrationTrend(DateTime dateFrom, DateTime dateTo, string[] agencyLocations);
    /// <summary>
    /// The report members from here on are synchronous and return lists, unlike the task-returning
    /// members above.
    /// </summary>
    List<TopTaxpayerDto> GetTaxpayers(
        DateTime startDate,
        DateTime endDate,
        string[] agencyCodes,
        string[] agencyLocations);
    List<TopTaxAgentsDto> GetTaxAgents(
        DateTime startDate,
        DateTime endDate,
        string[] agencyCodes,
        string[] agencyLocations);
    /// <summary>
    /// isAgent is optional and defaults to false; the two report members below take the same flag.
    /// </summary>
    List<RevenueLGADto> GetRevenueLGA(
        DateTime startDate,
        DateTime endDate,
        string[] agencyCodes,
        string[] agencyLocations,
        bool isAgent = false);
    List<TaxOfficesRevenueDto> GetTaxOfficesRevenue(
        DateTime startDate,
        DateTime endDate,
        string[] agencyCodes,
        string[] agencyLocations,
        bool isAgent = false);
    ComplianceReportDto GetComplianceReport(
        DateTime startDate,
        DateTime endDate,
        string[] agencyCodes,
        string[] agencyLocations,
        bool isAgent = false);
}
