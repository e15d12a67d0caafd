using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Application.Assessments.GetAssessmentSummary;

public sealed record GetAssessmentSummaryQuery(DateTime? StartDate, DateTime? EndDate) : IQuery<AssessmentSummaryDto>;
