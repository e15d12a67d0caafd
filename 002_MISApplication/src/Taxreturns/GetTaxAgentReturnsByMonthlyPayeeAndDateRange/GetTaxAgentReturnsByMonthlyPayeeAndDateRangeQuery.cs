/*
 * Declares a query with the same four fields and result type as the annual payee query.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetTaxAgentReturnsByMonthlyPayeeAndDateRange;
/// <summary>
/// As a record, two queries are equal when all four values match.
/// </summary>
public sealed record GetTaxAgentReturnsByMonthlyPayeeAndDateRangeQuery(int RevenueOfficeId, DateTime? StartDate, DateTime? EndDate, int TaxYear) :
     IQuery<IEnumerable<TaxAgentSummaryDto>>;
