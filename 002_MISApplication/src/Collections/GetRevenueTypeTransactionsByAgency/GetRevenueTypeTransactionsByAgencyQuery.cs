using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Collections.Collection.DTOs;
namespace MIS.Application.Collections.GetRevenueTypeTransactionsByAgency;

public sealed record GetRevenueTypeTransactionsByAgencyQuery(DateTime StartDate, DateTime EndDate, string AgencyCode) : IQuery<IQueryable<CollectionByRevenueTypeReportDto>>;
