/*
 * Request for one monthly trends comparison covering the given start and end dates.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Application.Assessments.GetAssessmentTrends;

public record GetAssessmentMonthlyTrendsQuery(
    DateTime StartDate,
    DateTime EndDate
) : IQuery<AssessmentMonthTrendsCompare>;
