/*
 * Carries optional start and end dates and answers with one RegistrationHistoryDTO.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.DTOs;

namespace MIS.Application.PayerRegistration.RegistrationHistory;

public sealed record GetRegistrationHistoryQuery(DateTime? StartDate, DateTime? EndDate) : IQuery<RegistrationHistoryDTO>;
