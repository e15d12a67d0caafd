/*
 * Request for assessment payer detail rows of one revenue office, optionally bounded by start and
 * end dates.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Application.Assessments.GetAssessmentPayerDetailsByRevenueOfficeId;

public record GetAssessmentPayerDetailsByRevenueOfficeIdQuery(
      int RevenueOfficeId,
      DateTime? StartDate,
      DateTime? EndDate
   ) : IQuery<IEnumerable<AssessmentPayerDetailDto>>;
