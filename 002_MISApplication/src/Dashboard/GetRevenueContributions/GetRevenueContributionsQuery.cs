/*
 * Carries a start and end date to request revenue contributions for the dashboard period.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Collections.Collection.DTOs;

namespace MIS.Application.Dashboard.GetRevenueContributions;

public sealed record GetRevenueContributionsQuery(DateTime StartDate, DateTime EndDate) : IQuery<RevenueContributionsResponse>;
