/*
 * Carries a start and end date and answers with a RevenuePerformanceSummaryDto.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.MDAAnalytics.DTOs;

namespace MIS.Application.MDAAnalytics.RevenueSummary;

public sealed record GetRevenueSummaryQuery(DateTime StartDate, DateTime EndDate) : IQuery<RevenuePerformanceSummaryDto>;
