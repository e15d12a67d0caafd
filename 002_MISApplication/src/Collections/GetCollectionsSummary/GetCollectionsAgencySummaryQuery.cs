using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Collections.Collection.DTOs;
namespace MIS.Application.Collections.GetCollectionsSummary;

public sealed record GetCollectionsAgencySummaryQuery(DateTime StartDate, DateTime EndDate) : IQuery<IQueryable<CollectionAgencyDto>>;
