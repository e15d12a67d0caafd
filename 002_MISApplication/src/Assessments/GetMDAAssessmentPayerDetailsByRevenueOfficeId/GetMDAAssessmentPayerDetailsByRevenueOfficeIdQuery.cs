/*
 * Query message asking for assessment payer details of one revenue office, identified by an
 * integer ID, optionally narrowed by a date range.
 */
using MIS.Domain.Abstractions;
using MIS.Domain.Assessments.Assessment.DTOs;
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.Assessments.GetMDAAssessmentPayerDetailsByRevenueOfficeId;

/// <summary>
/// Record equality compares all three values, and either date bound may be null.
/// </summary>
public sealed record GetMDAAssessmentPayerDetailsByRevenueOfficeIdQuery(int RevenueOfficeId, DateTime? DateFrom, DateTime? DateTo) : IQuery<IEnumerable<AssessmentPayerDetailDto>>;
