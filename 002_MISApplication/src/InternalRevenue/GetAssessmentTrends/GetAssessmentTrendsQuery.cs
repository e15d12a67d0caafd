/*
 * Carries a start and end date and answers with a sequence of TrendDataDto points.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.InternalRevenue.DTOs;

namespace MIS.Application.InternalRevenue.GetAssessmentTrends;

public sealed record GetAssessmentTrendsQuery(DateTime StartDate, DateTime EndDate) : IQuery<IEnumerable<TrendDataDto>>;
