/*
 * Reads assessment figures for reporting: summaries, trends, month comparisons, types,
 * revenue-office summaries and payer or agent details. Nearly every query takes a date range plus
 * agencyCodes and agencyLocations arrays. The BIR and MDA variants repeat the general
 * office-summary, payer-detail and agent-detail queries with the same parameters. Beside these,
 * the interface offers filter-based listings and a save.
 */
using MIS.Domain.Assessments.Assessment.DTOs;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;

namespace MIS.Domain.Assessments.Assessment;

public interface IAssessmentRepository
{
    Task<AssessmentSummaryDto> GetAssessmentSummaryAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations);
    Task<IEnumerable<AssessmentTrendDto>> GetAssessmentTrendsAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations);
    /// <summary>
    /// Unlike its siblings, this query takes both dates as required values.
    /// </summary>
    Task<AssessmentMonthTrendsCompare> GetAssessmentMonthTrendsAsync(DateTime dateFrom, DateTime dateTo, string[] agencyCodes, string[] agencyLocations);
    Task<IEnumerable<AssessmentTypeDto>> GetAssessmentTypesAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations);
    Task<IEnumerable<AssessmentRevenueOfficeSummaryDto>> GetAssessmentRevenueOfficeSummaryAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations);
    /// <summary>
    /// The office is named by an int id, while the agent queries take the agent's UTIN as text.
    /// </summary>
    Task<IEnumerable<AssessmentPayerDetailDto>> GetAssessmentPayerDetailsByRevenueOfficeIdAsync(int revenueOfficeId, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations);
    Task<IEnumerable<AssessmentDetailDto>> GetAssessmentDetailsByAgentUtinAsync(string agentUtin, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations);
    /// <summary>
    /// Hands back an IQueryable, so the caller can compose more operators before the query runs.
    /// </summary>
    Task<IQueryable<Assessment>> GetFiterableAllAsync(AssessmentFilter filter);
    /// <summary>
    /// Takes the taxpayer archive filter first and the assessment filter second; AssessmentsLocal
    /// takes them in the opposite order.
    /// </summary>
    Task<IEnumerable<AssessmentDetailDto>> AssessmentsAsync(TaxPayerArchiveFilter filter, AssessmentFilter filter2);
    Task<IEnumerable<AssessmentRevenueOfficeSummaryDto>> GetBIRAssessmentRevenueOfficeSummaryAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations);
    Task<IEnumerable<AssessmentRevenueOfficeSummaryDto>> GetMDAAssessmentRevenueOfficeSummaryAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations);
    Task<IEnumerable<AssessmentPayerDetailDto>> GetBIRAssessmentPayerDetailsByRevenueOfficeIdAsync(int revenueOfficeId, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations);
    Task<IEnumerable<AssessmentPayerDetailDto>> GetMDAAssessmentPayerDetailsByRevenueOfficeIdAsync(int revenueOfficeId, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations);
    Task<IEnumerable<AssessmentDetailDto>> GetBIRAssessmentDetailsByAgentUtinAsync(string agentUtin, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations);
    Task<IEnumerable<AssessmentDetailDto>> GetMDAAssessmentDetailsByAgentUtinAsync(string agentUtin, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations);
    /// <summary>
    /// Synchronous, and its elements are typed as nullable DTOs.
    /// </summary>
    IQueryable<AssessmentDetailDto?> AssessmentsLocal(AssessmentFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter);
    /// <summary>
    /// The only member that takes a cancellation token.
    /// </summary>
    Task SaveAssessmentsAsync(CancellationToken cancellationToken);
}
