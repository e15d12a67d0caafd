/*
 * Answers with an IQueryable, so the caller gets a query that runs only when it is enumerated.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.MDAAnalytics.DTOs;

namespace MIS.Application.MDAAnalytics.AgencyPerformance;

public sealed record GetAgencyPerformanceQuery(DateTime StartDate, DateTime EndDate) : IQuery<IQueryable<AgencyPerformanceDto>>;
