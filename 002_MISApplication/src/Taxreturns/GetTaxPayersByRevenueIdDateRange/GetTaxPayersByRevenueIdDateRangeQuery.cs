/*
 * RevenueOfficeId is a nullable int, so the office as well as either date may be omitted.
 */
using MIS.Application.Abstractions.Messaging;
using MIS.Domain.TaxReturns;

namespace MIS.Application.Taxreturns.GetTaxPayersByRevenueIdDateRange;

public sealed record GetTaxPayersByRevenueIdDateRangeQuery(int? RevenueOfficeId, DateTime? StartDate, DateTime? EndDate) : IQuery<IEnumerable<TaxReturnDto>>;
