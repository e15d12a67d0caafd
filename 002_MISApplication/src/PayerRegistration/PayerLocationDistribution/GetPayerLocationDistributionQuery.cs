/*
 * Carries optional start and end dates and answers with one PayerLocationDistributionDTO.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.DTOs;

namespace MIS.Application.PayerRegistration.PayerLocationDistribution;

public sealed record GetPayerLocationDistributionQuery(DateTime? StartDate, DateTime? EndDate) : IQuery<PayerLocationDistributionDTO>;
