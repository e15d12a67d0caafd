using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.Dashboard.CombinedMetrics;

public sealed record GetCombinedMetricsQuery(DateTime StartDate, DateTime EndDate) : IQuery<CombinedMetricsResponse>;
