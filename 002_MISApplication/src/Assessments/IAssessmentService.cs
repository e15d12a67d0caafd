/*
 * Declares the assessment queries behind summaries, trends, type breakdowns, revenue office
 * rollups and payer or agent drill-downs. Almost every method takes a date range together with
 * agency codes and agency locations that scope the rows. Methods prefixed BIR and MDA mirror the
 * unprefixed drill-downs for each category. Two methods return IQueryable, so the caller can
 * compose more filtering before the query runs.
 */
using MIS.Domain.Assessments.Assessment.DTOs;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;

namespace MIS.Application.Assessments;

public interface IAssessmentService
{
    /// <summary>
    /// The dates are nullable here, so a caller may leave either end of the range open.
    /// </summary>
    Task<AssessmentSummaryDto> GetAssessmentSummaryAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations);
    Task<IEnumerable<AssessmentTrendDto>> GetAssessmentTrendsAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations);
    /// <summary>
    /// Unlike its siblings, this method requires both dates, since a month comparison needs a
    /// closed range.
    /// </summary>
    Task<AssessmentMonthTrendsCompare> GetAssessmentMonthTrendsAsync(DateTime dateFrom, DateTime dateTo, string[] agencyCodes, string[] agencyLocations);
    Task<IEnumerable<AssessmentTypeDto>> GetAssessmentTypesAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations);
    Task<IEnumerable<AssessmentRevenueOfficeSummaryDto>> GetAssessmentRevenueOfficeSummaryAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations);
    /// <summary>
    /// The revenue office id is an int here. IInternalRevenueService takes the same kind of id as a
    /// string.
    /// </summary>
    Task<IEnumerable<AssessmentPayerDetailDto>> GetAssessmentPayerDetailsByRevenueOfficeIdAsync(int revenueOfficeId, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations);
    Task<IEnumerable<AssessmentDetailDto>> GetAssessmentDetailsByAgentUtinAsync(string agentUtin, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations);
    /// <summary>
    /// The Task yields an IQueryable that is not yet executed, so the caller's further Where or
    /// OrderBy calls join the same query.
    /// </summary>
    Task<IQueryable<Domain.Assessments.Assessment.Assessment>> GetFiterableAllAsync(AssessmentFilter filter);
    /// <summary>
    /// The taxpayer archive filter comes first here, while AssessmentsLocal takes the same two
    /// filters in the opposite order.
    /// </summary>
    Task<IEnumerable<AssessmentDetailDto>> AssessmentsAsync(TaxPayerArchiveFilter taxPayerArchiveFilter, AssessmentFilter filter);

    // BIR and MDA categorization
    Task<IEnumerable<AssessmentRevenueOfficeSummaryDto>> GetBIRAssessmentRevenueOfficeSummaryAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations);
    /// <summary>
    /// Takes the same arguments as the BIR variant above and returns the same DTO, so callers can
    /// switch category without reshaping results.
    /// </summary>
    Task<IEnumerable<AssessmentRevenueOfficeSummaryDto>> GetMDAAssessmentRevenueOfficeSummaryAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations);
    Task<IEnumerable<AssessmentPayerDetailDto>> GetBIRAssessmentPayerDetailsByRevenueOfficeIdAsync(int revenueOfficeId, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations);
    Task<IEnumerable<AssessmentPayerDetailDto>> GetMDAAssessmentPayerDetailsByRevenueOfficeIdAsync(int revenueOfficeId, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations);
    Task<IEnumerable<AssessmentDetailDto>> GetBIRAssessmentDetailsByAgentUtinAsync(string agentUtin, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations);
    Task<IEnumerable<AssessmentDetailDto>> GetMDAAssessmentDetailsByAgentUtinAsync(string agentUtin, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations);
    /// <summary>
    /// This method is synchronous and returns a composable IQueryable of detail DTOs, with the
    /// AssessmentFilter first.
    /// </summary>
    IQueryable<AssessmentDetailDto> AssessmentsLocal(AssessmentFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter);
    /// <summary>
    /// Assessed and paid totals per currency for the range and agencies.
    /// </summary>
    Task<IEnumerable<AssessmentTotalPaidDto>> GetAssessmentTotalPaidAsync(DateTime startDate, DateTime endDate, string?[] agencyCodes);
}
