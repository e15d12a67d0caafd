/*
 * Request for assessment trend rows lying between the given start and end dates.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Application.Assessments.GetAssessmentTrends;

public record GetAssessmentTrendsQuery(
    DateTime StartDate,
    DateTime EndDate
) : IQuery<IEnumerable<AssessmentTrendDto>>;
