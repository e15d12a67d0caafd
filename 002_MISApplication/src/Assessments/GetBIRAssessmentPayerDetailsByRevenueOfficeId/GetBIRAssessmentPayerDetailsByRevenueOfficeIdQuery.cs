/*
 * Query message carrying one revenue office id and an optional date range, answered with a
 * sequence of assessment payer detail DTOs.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Application.Assessments.GetBIRAssessmentPayerDetailsByRevenueOfficeId;

/// <summary>
/// Either date bound may be null.
/// </summary>
public sealed record GetBIRAssessmentPayerDetailsByRevenueOfficeIdQuery(int RevenueOfficeId,                              
                                                                        DateTime? DateFrom,                              
                                                                        DateTime? DateTo) : IQuery<IEnumerable<AssessmentPayerDetailDto>>;
