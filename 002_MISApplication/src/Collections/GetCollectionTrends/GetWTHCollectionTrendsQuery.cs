using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Collections.Collection;
namespace MIS.Application.Collections.GetCollectionTrends;

public sealed record GetWTHCollectionTrendsQuery(DateTime StartDate, DateTime EndDate) : IQuery<IEnumerable<CollectionTrendsDto>>;
