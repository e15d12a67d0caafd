/*
 * Exposes withholding-return queries by forwarding each call to the injected repository and
 * returning its result unchanged. Most date-range methods first read the current user's agency
 * codes and location codes from the user context and pass both arrays to the repository after the
 * other arguments. The lookup by id and the filter-based methods add no user codes, and the two
 * revenue-office methods near the end take the code arrays from their caller instead. The service
 * keeps no state besides the two injected dependencies.
 */
using MIS.Application.Abstractions.Authentication;
using MIS.Application.WithholdingsReturn;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.WithholdingReturn;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MIS.Infrastructure.Services
{
    public class WithholdingReturnService : IWithholdingReturnService
    {
        private readonly IWithholdingReturnRepository _withholdingReturnRepository;
        /// <summary>
        /// Holds no codes itself, so every scoped method reads them again from this context each
        /// time it is called.
        /// </summary>
        private readonly IUserContext _userContext;

        public WithholdingReturnService(IWithholdingReturnRepository withholdingReturnRepository, IUserContext userContext)
        {
            _withholdingReturnRepository = withholdingReturnRepository;
            _userContext = userContext;
        }

        public async Task<IEnumerable<WithholdingSummaryTransactionDto>> GetWhtTransactionsByRevenueOfficeAsync(DateTime? startDate, DateTime? endDate)
        {
            // The codes come from the signed-in user, not from parameters, so callers of these
            // date-range methods cannot choose them; the same two calls repeat in each scoped
            // method below.
            var agencyCodes = _userContext.UserAgencyCodes();
            var agencyLocations = _userContext.UserLocationCodes();
            return await _withholdingReturnRepository.GetWhtTransactionsByRevenueOfficeAsync(startDate, endDate, agencyCodes, agencyLocations);
        }

        public async Task<WithholdingReturnDto> GetWithholdingReturnByIdAsync(string withholdingReturnId)
        {
            // Only the id reaches the repository here, with no agency or location codes.
            return await _withholdingReturnRepository.GetWithholdingReturnByIdAsync(withholdingReturnId);
        }

        public async Task<IEnumerable<WithholdingReturnDto>> GetWhtTransactionsByRevenueOfficeIdAsync(int? revenueOfficeId, DateTime? startDate, DateTime? endDate)
        {
            var agencyCodes = _userContext.UserAgencyCodes();
            var agencyLocations = _userContext.UserLocationCodes();
            return await _withholdingReturnRepository.GetWhtTransactionsByRevenueOfficeIdAsync(revenueOfficeId, startDate, endDate, agencyCodes, agencyLocations);
        }

        public async Task<WithholdingSummaryDto> GetWhtSummaryAsync(DateTime? startDate, DateTime? endDate)
        {
            var agencyCodes = _userContext.UserAgencyCodes();
            var agencyLocations = _userContext.UserLocationCodes();
            return await _withholdingReturnRepository.GetWhtSummaryAsync(startDate, endDate, agencyCodes, agencyLocations);
        }
        public async Task<IEnumerable<WithholdingCategoryDto>> GetWhtCategoriesAsync(DateTime? startDate, DateTime? endDate)
        {
            var agencyCodes = _userContext.UserAgencyCodes();
            var agencyLocations = _userContext.UserLocationCodes();
            return await _withholdingReturnRepository.GetWhtCategoriesAsync(startDate, endDate, agencyCodes, agencyLocations);
        }

        public async Task<IEnumerable<WithholdingReturnDto>> GetWhtByTaxAgentAsync(string AgentUtin, DateTime? startDate, DateTime? endDate)
        {
            var agencyCodes = _userContext.UserAgencyCodes();
            var agencyLocations = _userContext.UserLocationCodes();
            // The agent identifier is passed through as given, ahead of the dates and the user's
            // codes.
            return await _withholdingReturnRepository.GetWhtByTaxAgentAsync(AgentUtin, startDate, endDate, agencyCodes, agencyLocations);
        }

        public async Task<IEnumerable<PaymentHistoryDto>> GetPaymentHistoryAsync(DateTime? startDate, DateTime? endDate)
        {
            var agencyCodes = _userContext.UserAgencyCodes();
            var agencyLocations = _userContext.UserLocationCodes();
            return await _withholdingReturnRepository.GetPaymentHistoryAsync(startDate, endDate, agencyCodes, agencyLocations);
        }

        public async Task<IQueryable<WithholdingReturnDto>> AllWithHoldinRecords(WTHFilter filter)
        {
            // Awaits the repository's task and hands back the query it produces; the service does
            // no filtering of its own.
            return await _withholdingReturnRepository.AllWithHoldinRecords(filter);
        }
        public async Task<IEnumerable<WithholdingReturnDto>> WithholdingsAsync(WTHFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter)
        {
            // The repository takes the archive filter first, so the arguments are passed in the
            // reverse of this method's parameter order.
            return await _withholdingReturnRepository.WithholdingsAsync(taxPayerArchiveFilter, filter);
        }

        /// <summary>
        /// Here the agency and location arrays are supplied by the caller rather than read from the
        /// user context, so the caller decides which codes apply.
        /// </summary>
        public async Task<List<WithholdingReturnSummaryDto>> GetSummaryTransactionsByRevenueOfficeId(int revenueOfficeId, DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
        {
            return await _withholdingReturnRepository.GetSummaryTransactionsByRevenueOfficeId(revenueOfficeId, startDate, endDate, agencyCodes, agencyLocations);
        }

        public async Task<List<WithholdingReturnDto>> GetWithHoldingReturnsByRevenueOfficeAndReturnType(int revenueOfficeId, string TypeOfReturn, DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations)
        {
            // Like the method above, this uses caller-supplied code arrays, with the return type
            // string passed after the office id.
            return await _withholdingReturnRepository.GetWithHoldingReturnsByRevenueOfficeAndReturnType(revenueOfficeId, TypeOfReturn, startDate, endDate, agencyCodes, agencyLocations);
        }

        /// <summary>
        /// Synchronous, unlike the other methods: it returns the repository's query directly, with
        /// the withholding filter first.
        /// </summary>
        public IQueryable<WithholdingReturnDto> WithholdingsLocal(WTHFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter)
        {
            return _withholdingReturnRepository.WithholdingsLocal(filter, taxPayerArchiveFilter);
        }
    }
}
