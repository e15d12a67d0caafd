/*
 * Asks for withholding returns of a revenue office whose id, like both dates, may be null.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.WithholdingReturn;

namespace MIS.Application.WithholdingsReturn.GetWhtTransactionsByRevenueOfficeId;

public sealed record GetWhtTransactionsByRevenueOfficeIdQuery(int? RevenueOfficeId, DateTime? StartDate, DateTime? EndDate) : IQuery<IEnumerable<WithholdingReturnDto>>;
