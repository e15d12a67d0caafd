/*
 * Carries optional start and end dates and answers with one PayerTypeDistributionDTO.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.DTOs;

namespace MIS.Application.PayerRegistration.PayerTypeDistribution;

public sealed record GetPayerTypeDistributionQuery(DateTime? StartDate, DateTime? EndDate) : IQuery<PayerTypeDistributionDTO>;
