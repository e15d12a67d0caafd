/*
 * Immutable query message that asks for employer annual return summaries for an agent UTIN and tax
 * year, with optional start and end dates.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetEmployerAnnualReturnsByAgentUtin;

public sealed record GetEmployerAnnualReturnsByAgentUtinQuery(
    DateTime? StartDate,
    DateTime? EndDate,
    string AgentUtin,
    int TaxYear
    ) : IQuery<IEnumerable<EmployerAnnualReturnSummaryDto>>;
