/*
 * Declares read and caching operations over withholding tax returns that yield DTOs rather than
 * entities. Most queries take an optional date range plus agency code and location arrays, so
 * callers pass one filter set throughout. The returns are filtered as a whole, by revenue office,
 * by tax agent, by return type or by taxpayer archive filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;

namespace MIS.Domain.WithholdingReturn;

public interface IWithholdingReturnRepository
{
 /// <summary>
 /// The composable IQueryable comes back inside a Task, so callers await it and then add further
 /// query operators.
 /// </summary>
 Task<IQueryable<WithholdingReturnDto>> AllWithHoldinRecords(WTHFilter filter);
 Task<IEnumerable<WithholdingSummaryTransactionDto>> GetWhtTransactionsByRevenueOfficeAsync(DateTime? startDate, DateTime? endDate, string[] agencyCodes, string [] agencyLocations);
 Task<WithholdingReturnDto> GetWithholdingReturnByIdAsync(string withholdingReturnId);
 Task<IEnumerable<WithholdingReturnDto>> GetWhtByTaxAgentAsync(string AgentUtin, DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations);
 Task<IEnumerable<WithholdingReturnDto>> GetWhtTransactionsByRevenueOfficeIdAsync(int? revenueOfficeId, DateTime? startDate, DateTime? endDate, string[] agencyCodes, string [] agencyLocations);
 Task<WithholdingSummaryDto> GetWhtSummaryAsync(DateTime? startDate, DateTime? endDate, string[] agencyCodes, string [] agencyLocations);
 Task<IEnumerable<WithholdingCategoryDto>> GetWhtCategoriesAsync(DateTime? startDate, DateTime? endDate, string[] agencyCodes, string [] agencyLocations);
 Task<IEnumerable<PaymentHistoryDto>> GetPaymentHistoryAsync(DateTime? startDate, DateTime? endDate, string[] agencyCodes, string [] agencyLocations);

 /// <summary>
 /// This member and the save below are the only ones that take a cancellation token, and neither
 /// returns data.
 /// </summary>
 Task CacheWithHoldinRecordsAsync(CancellationToken cancellationToken);

 Task SaveWithHoldinRecordsAsync(CancellationToken cancellationToken);
 Task<IEnumerable<WithholdingReturnDto>> WithholdingsAsync(TaxPayerArchiveFilter taxPayerArchiveFilter, WTHFilter filter);
 /// <summary>
 /// The office id here is a required int, whereas the transaction lookup above takes an int?.
 /// </summary>
 Task<List<WithholdingReturnSummaryDto>> GetSummaryTransactionsByRevenueOfficeId(int revenueOfficeId, DateTime? startDate, DateTime? endDate, string[] agencyCodes, string [] agencyLocations);
 Task<List<WithholdingReturnDto>> GetWithHoldingReturnsByRevenueOfficeAndReturnType(int revenueOfficeId, string TypeOfReturn, DateTime? startDate, DateTime? endDate, string[] agencyCodes, string [] agencyLocations);
 /// <summary>
 /// A synchronous queryable counterpart of WithholdingsAsync, with the two filter parameters in the
 /// reverse order.
 /// </summary>
 IQueryable<WithholdingReturnDto> WithholdingsLocal(WTHFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter);
}
