/*
 * Asks for withholding summary transactions between two optional dates; the query names no office.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.WithholdingReturn;

namespace MIS.Application.WithholdingsReturn.GetWhtTransactionsByRevenueOffice;

public sealed record GetWhtTransactionsByRevenueOfficeQuery(DateTime? StartDate, DateTime? EndDate) : IQuery<IEnumerable<WithholdingSummaryTransactionDto>>;
