/*
 * Takes the same four filters as the annual-returns query, but its result is a sequence of
 * employer monthly return summaries.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetEmployerMonthlyReturnsByAgentUtinAndDateRange;

public sealed record GetEmployerMonthlyReturnsByAgentUtinAndDateRangeQuery(
    DateTime? StartDate,
    DateTime? EndDate,
    string AgentUtin,
    int TaxYear
) : IQuery<IEnumerable<EmployerMonthlyReturnSummaryDto>>;
