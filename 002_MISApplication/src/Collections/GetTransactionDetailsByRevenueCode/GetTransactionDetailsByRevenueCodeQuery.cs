/*
 * Defines a query message that asks for collection report rows matching both a revenue code and an
 * agency code within a date range.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Collections.Collection.DTOs;

namespace MIS.Application.Collections.GetTransactionDetailsByRevenueCode
{
    /// <summary>
    /// Because the result is an IQueryable, callers can add further filtering or paging before the
    /// query runs.
    /// </summary>
    public sealed record GetTransactionDetailsByRevenueCodeQuery
        (DateTime StartDate, DateTime EndDate, string RevenueCode, string AgencyCode) 
        : IQuery<IQueryable<CollectionReportDto>>;
}
