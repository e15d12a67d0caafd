/*
 * Selects one LGA by its string id, with optional nullable start and end dates.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Application.DTOs;

namespace MIS.Application.PayerRegistration.PayerDetailsByLga;

public sealed record GetPayerDetailsByLgaQuery(string LgaId, DateTime? StartDate, DateTime? EndDate) : IQuery<IEnumerable<PayerDetailDTO>>;
