/*
 * Carries a start and end date and answers with detail rows for each revenue office.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.InternalRevenue.DTOs;

namespace MIS.Application.InternalRevenue.GetRevenueOfficeDetails;

public sealed record GetRevenueOfficeDetailsQuery(DateTime StartDate, DateTime EndDate) : IQuery<IEnumerable<RevenueOfficeDetailDto>>;
