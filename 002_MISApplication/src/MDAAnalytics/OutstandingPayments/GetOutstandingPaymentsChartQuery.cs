/*
 * Carries a start and end date and answers with one ChartDataDto for outstanding payments.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.MDAAnalytics.DTOs;

namespace MIS.Application.MDAAnalytics.OutstandingPayments;

public sealed record GetOutstandingPaymentsChartQuery(DateTime StartDate, DateTime EndDate) : IQuery<ChartDataDto>;
