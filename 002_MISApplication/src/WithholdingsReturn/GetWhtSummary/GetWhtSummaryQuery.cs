/*
 * Asks for a single withholding summary between two optional dates.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.WithholdingReturn;

namespace MIS.Application.WithholdingsReturn.GetWhtSummary;

public sealed record GetWhtSummaryQuery(DateTime? StartDate, DateTime? EndDate) : IQuery<WithholdingSummaryDto>;
