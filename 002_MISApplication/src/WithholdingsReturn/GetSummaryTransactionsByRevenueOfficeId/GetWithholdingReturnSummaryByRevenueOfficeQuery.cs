/*
 * Asks for withholding-return summaries of one revenue office, given by its int id, between two
 * optional dates.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.WithholdingReturn;

namespace MIS.Application.WithholdingsReturn.GetSummaryTransactionsByRevenueOfficeId;

public sealed record GetWithholdingReturnSummaryByRevenueOfficeQuery(int RevenueOfficeId, DateTime? StartDate, DateTime? EndDate) : IQuery<IEnumerable<WithholdingReturnSummaryDto>>;
