using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Collections.Collection.DTOs;
namespace MIS.Application.Collections.GetCollectionsSummary;

public sealed record GetCollectionsSummaryQuery(DateTime StartDate, DateTime EndDate) : IQuery<CollectionsSummaryDto>;
