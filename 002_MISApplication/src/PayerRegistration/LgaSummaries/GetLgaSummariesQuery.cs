/*
 * Both dates are nullable, so either bound of the LGA summaries may be omitted.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.DTOs;

namespace MIS.Application.PayerRegistration.LgaSummaries;

public sealed record GetLgaSummariesQuery(DateTime? StartDate, DateTime? EndDate) : IQuery<List<LgaSummaryDTO>>;
