/*
 * Query message carrying only an optional date range, answered with a sequence of
 * per-revenue-office assessment summary DTOs.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Application.Assessments.GetBIRAssessmentRevenueOfficeSummary;

public sealed record GetBIRAssessmentRevenueOfficeSummaryQuery(
    DateTime? DateFrom,                              
    DateTime? DateTo) : IQuery<IEnumerable<AssessmentRevenueOfficeSummaryDto>>;
