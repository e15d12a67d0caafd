/*
 * OrderBy defaults to "amount" when it is omitted, and each returned item is nullable, so the
 * sequence may hold null entries.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Application.InternalRevenue.GetTop20RevenueOfficeAssessmentsAsync;

public sealed record GetTop20RevenueOfficeAssessmentsQuery(DateTime StartDate, DateTime EndDate, string OrderBy = "amount") : IQuery<IEnumerable<AssessmentRevenueOfficeSummaryDto?>>;
