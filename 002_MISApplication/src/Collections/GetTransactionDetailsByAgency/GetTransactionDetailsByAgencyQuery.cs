/*
 * Defines a query message that asks for collection report rows for one agency code between a start
 * and an end date.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Collections.Collection.DTOs;

namespace MIS.Application.Collections.GetTransactionDetailsByAgency
{
    public sealed record GetTransactionDetailsByAgencyQuery
        (DateTime StartDate, DateTime EndDate, string AgencyCode) : IQuery<IQueryable<CollectionReportDto>>;
}
