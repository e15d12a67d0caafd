/*
 * Asks for the withholding returns of one tax agent, named by AgentUtin, between two optional
 * dates.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.WithholdingReturn;

namespace MIS.Application.WithholdingsReturn.GetWhtByTaxAgent;

public sealed record GetWhtByTaxAgentQuery(string AgentUtin, DateTime? StartDate, DateTime? EndDate) : IQuery<IEnumerable<WithholdingReturnDto>>;
