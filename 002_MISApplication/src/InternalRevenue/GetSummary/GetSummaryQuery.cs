/*
 * Its answer type is a nullable SummaryDto, so a successful result may carry no summary.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.InternalRevenue.DTOs;

namespace MIS.Application.InternalRevenue.GetSummary;

public sealed record GetSummaryQuery(DateTime StartDate, DateTime EndDate) : IQuery<SummaryDto?>;
