/*
 * Declares internal revenue queries: summaries, collection and assessment trends, a combined trend
 * response, revenue office details, and per-office drill-downs. Every method takes a required date
 * range and an agency and location scope. The per-office methods return the shared assessment and
 * collection DTOs rather than types of their own.
 */
using MIS.Domain.Assessments.Assessment.DTOs;
using MIS.Domain.Collections.Collection.DTOs;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace MIS.Application.InternalRevenue;

public interface IInternalRevenueService
{
    Task<IEnumerable<DTOs.SummaryDto>> GetSummaryAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations);
    Task<IEnumerable<DTOs.TrendDataDto>> GetCollectionTrendsAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations);
    Task<IEnumerable<DTOs.TrendDataDto>> GetAssessmentTrendsAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations);
    Task<IEnumerable<DTOs.RevenueOfficeDetailDto>> GetRevenueOfficeDetailsAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations);
    /// <summary>
    /// The revenue office id is a string here, while IAssessmentService takes an int id for the
    /// same kind of lookup.
    /// </summary>
    Task<IEnumerable<AssessmentDetailDto>> GetIndividualAssessmentsAsync(string revenueOfficeId, DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations);
    Task<IEnumerable<CollectionReportDto>> GetIndividualCollectionsAsync(string revenueOfficeId, DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations);
    /// <summary>
    /// Returns one response object carrying both the assessment and the collection trends.
    /// </summary>
    Task<DTOs.CollectionAssessmentTrendResponse> GetAssessmentCollectionTrendsAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations);
    /// <summary>
    /// When orderBy is omitted it is "amount"; other accepted values depend on the implementation.
    /// </summary>
    Task<IEnumerable<AssessmentRevenueOfficeSummaryDto>> GetTop20RevenueOfficeAssessmentsAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, string orderBy = "amount");
}
