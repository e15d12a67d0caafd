using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Application.Assessments.GetMDAAssessmentRevenueOfficeSummary;

public sealed record GetMDAAssessmentRevenueOfficeSummaryQuery(DateTime? DateFrom, DateTime? DateTo) : IQuery<IEnumerable<AssessmentRevenueOfficeSummaryDto>>;
