/*
 * Carries a start and end date to request dashboard collection trends.
 */
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.Dashboard.GetCollectionTrends;

public sealed record GetCollectionTrendsQuery(DateTime StartDate, DateTime EndDate) : IQuery<CollectionTrendsResponse>;
