/*
 * Carries a start and end date to request the dashboard's payer registration trend.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.DTOs;

namespace MIS.Application.Dashboard.GetPayerRegistrationTrend;

public sealed record GetPayerRegistrationTrendQuery(DateTime StartDate, DateTime EndDate) : IQuery<PayerRegistrationTrendDTO>;
