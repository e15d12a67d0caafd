/*
 * Carries optional start and end dates and answers with one SummaryDTO.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.DTOs;

namespace MIS.Application.PayerRegistration.Summary;

public sealed record GetSummaryQuery(DateTime? StartDate, DateTime? EndDate) : IQuery<SummaryDTO>;
