/*
 * Asks for payment history between two dates, either of which may be null.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.WithholdingReturn;

namespace MIS.Application.WithholdingsReturn.GetPaymentHistory;

public sealed record GetPaymentHistoryQuery(DateTime? StartDate, DateTime? EndDate) : IQuery<IEnumerable<PaymentHistoryDto>>;
