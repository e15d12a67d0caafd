/*
 * Selects tax payers by the agent's string AgentUtin, with optional nullable start and end dates.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetTaxPayersByAgentUtinDateRange;

public sealed record GetTaxPayersByAgentUtinDateRangeQuery(string AgentUtin, DateTime? StartDate, DateTime? EndDate) : IQuery<IEnumerable<TaxReturnDto>>;
