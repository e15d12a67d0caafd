/*
 * Selects one revenue office by its string id and bounds its collection report rows by two dates.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Collections.Collection.DTOs;

namespace MIS.Application.InternalRevenue.GetIndividualCollections;

public sealed record GetIndividualCollectionsQuery(string RevenueOfficeId, DateTime StartDate, DateTime EndDate) : IQuery<IEnumerable<CollectionReportDto>>;
