/*
 * Carries a start and end date and answers with one ChartDataDto for assessment efficiency.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.MDAAnalytics.DTOs;

namespace MIS.Application.MDAAnalytics.AssessmentEfficiency;

public sealed record GetAssessmentEfficiencyChartQuery(DateTime StartDate, DateTime EndDate) : IQuery<ChartDataDto>;
