using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Collections.Collection.DTOs;
namespace MIS.Application.Collections.GetRevenueContributionsByMDA;

public sealed record GetRevenueContributionsByMDAsQuery(DateTime? FromDate, DateTime? ToDate) : IQuery<RevenueContributionsResponse>;
