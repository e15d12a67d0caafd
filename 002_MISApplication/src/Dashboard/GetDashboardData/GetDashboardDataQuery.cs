/*
 * Carries the start and end dates of the dashboard period; the dashboard handler forwards both
 * unchanged to the metric service.
 */
using System;
using MIS.Application.Dashboard.DTOs;
using MIS.Application.Abstractions.Messaging;

namespace MIS.Application.Dashboard.GetDashboardData;

public class GetDashboardDataQuery : IQuery<DashboardDto>
{
    public DateTime StartDate { get; }
    public DateTime EndDate { get; }

    public GetDashboardDataQuery(DateTime startDate, DateTime endDate)
    {
        StartDate = startDate;
        EndDate = endDate; 
    }
}
