using MIS.Application.Abstractions.Messaging;
using MIS.Domain.Collections.Collection.DTOs;
namespace MIS.Application.Collections.GetPaymentTypesDistribution;

public sealed record GetPaymentTypesDistributionQuery(DateTime StartDate, DateTime EndDate) : IQuery<IEnumerable<PaymentTypeDistributionDto>>;
