using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Application.Assessments.GetAssessmentRevenueOffice;

public sealed record GetAssessmentRevenueOfficeSummaryQuery(DateTime? StartDate, DateTime? EndDate) : IQuery<IEnumerable<AssessmentRevenueOfficeSummaryDto>>;
