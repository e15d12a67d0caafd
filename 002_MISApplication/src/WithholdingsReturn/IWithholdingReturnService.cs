/*
 * Declares the withholding-return service, inside a block-scoped namespace. It offers filterable
 * queries and lookups by id, revenue office or agent UTIN. Summary, category and payment-history
 * reads cover an optional date range. Per-office summaries and return-type lists are also scoped
 * by agency codes and locations.
 */
using MIS.Domain.WithholdingReturn;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;

namespace MIS.Application.WithholdingsReturn
{
    public interface IWithholdingReturnService
    {
        /// <summary>
        /// Returns an IQueryable inside a task, so callers can keep composing it before
        /// enumerating.
        /// </summary>
        Task<IQueryable<WithholdingReturnDto>> AllWithHoldinRecords(WTHFilter filter);
        Task<IEnumerable<WithholdingSummaryTransactionDto>> GetWhtTransactionsByRevenueOfficeAsync(DateTime? startDate, DateTime? endDate);
        Task<WithholdingReturnDto> GetWithholdingReturnByIdAsync(string withholdingReturnId);
        /// <summary>
        /// revenueOfficeId is nullable here, but the two office-scoped members at the end require
        /// it as an int.
        /// </summary>
        Task<IEnumerable<WithholdingReturnDto>> GetWhtTransactionsByRevenueOfficeIdAsync(
            int? revenueOfficeId,
            DateTime? startDate,
            DateTime? endDate);

        Task<WithholdingSummaryDto> GetWhtSummaryAsync(
            DateTime? startDate,
            DateTime? endDate);

        Task<IEnumerable<WithholdingCategoryDto>> GetWhtCategoriesAsync(
            DateTime? startDate,
            DateTime? endDate);

        Task<IEnumerable<PaymentHistoryDto>> GetPaymentHistoryAsync(
            DateTime? startDate,
            DateTime? endDate);

        Task<IEnumerable<WithholdingReturnDto>?> GetWhtByTaxAgentAsync(
            string AgentUtin,
            DateTime? startDate,
            DateTime? endDate);
        Task<IEnumerable<WithholdingReturnDto>?> WithholdingsAsync(
            WTHFilter filter,
            TaxPayerArchiveFilter taxPayerArchiveFilter);

        Task<List<WithholdingReturnSummaryDto>?> GetSummaryTransactionsByRevenueOfficeId(int revenueOfficeId, DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations);

        Task<List<WithholdingReturnDto>?> GetWithHoldingReturnsByRevenueOfficeAndReturnType(int revenueOfficeId, string TypeOfReturn, DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations);
        /// <summary>
        /// Takes the same two filters as WithholdingsAsync, but is synchronous and returns an
        /// IQueryable instead of a task of results.
        /// </summary>
        IQueryable<WithholdingReturnDto> WithholdingsLocal(WTHFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter);

    }
}
