/*
 * Carries a start and end date and answers with internal revenue collection trend points.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.InternalRevenue.DTOs;

namespace MIS.Application.InternalRevenue.GetCollectionTrends;

public sealed record GetCollectionTrendsQuery(DateTime StartDate, DateTime EndDate) : IQuery<IEnumerable<TrendDataDto>>;
