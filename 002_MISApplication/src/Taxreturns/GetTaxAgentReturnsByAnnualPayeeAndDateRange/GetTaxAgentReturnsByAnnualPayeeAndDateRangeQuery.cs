/*
 * Defines an immutable query record whose result type, set through IQuery, is a sequence of
 * TaxAgentSummaryDto.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetTaxAgentReturnsByAnnualPayeeAndDateRange;
/// <summary>
/// Either date bound may be null, while office and tax year are always required.
/// </summary>
public sealed record GetTaxAgentReturnsByAnnualPayeeAndDateRangeQuery(int RevenueOfficeId, DateTime? StartDate, DateTime? EndDate, int TaxYear) :
     IQuery<IEnumerable<TaxAgentSummaryDto>>;
