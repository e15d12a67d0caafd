/*
 * Query message asking for the assessment details of one agent UTIN, optionally narrowed by a date
 * range.
 */
using MIS.Domain.Abstractions;
using MIS.Domain.Assessments.Assessment.DTOs;
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.Assessments.GetMDAAssessmentDetailsByAgentUtin;

/// <summary>
/// Either date bound may be null.
/// </summary>
public sealed record GetMDAAssessmentDetailsByAgentUtinQuery(string AgentUtin, DateTime? DateFrom, DateTime? DateTo) : IQuery<IEnumerable<AssessmentDetailDto>>;
