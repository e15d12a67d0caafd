using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Application.Assessments.GetAssessmentTypes;

public sealed record GetAssessmentTypesQuery(DateTime? StartDate, DateTime? EndDate) : IQuery<IEnumerable<AssessmentTypeDto>>;
