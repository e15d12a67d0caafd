using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Application.Assessments.GetBIRAssessmentDetailsByAgentUtin;

public sealed record GetBIRAssessmentDetailsByAgentUtinQuery(string AgentUtin, DateTime? DateFrom, DateTime? DateTo) : IQuery<IEnumerable<AssessmentDetailDto>>;
