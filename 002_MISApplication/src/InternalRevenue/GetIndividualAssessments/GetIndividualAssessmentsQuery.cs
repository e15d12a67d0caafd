/*
 * Selects one revenue office by its string id and bounds its assessment details by two dates.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Application.InternalRevenue.GetIndividualAssessments;

public sealed record GetIndividualAssessmentsQuery(string RevenueOfficeId, DateTime StartDate, DateTime EndDate) : IQuery<IEnumerable<AssessmentDetailDto>>;
