/*
 * Reads withholding returns and shapes them into WithholdingReturnDto values, each stamped with
 * the BIRCode from app settings and a fixed agency name. The filtered listing builds a deferred EF
 * query, adds one Where clause for each filter that is set, and grows a cache key in the same
 * steps. The query is handed to the cache service as the loader for a key that includes the
 * current user's id. The returned list is then left-joined in memory to taxpayer archive rows on
 * UTIN. The lookup by id projects the same fields for one row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MediatR;
using Microsoft.EntityFrameworkCore;
using MIS.Domain.WithholdingReturn;
using Microsoft.Extensions.Options;
using MIS.Infrastructure.Database;
using MIS.Domain.Common.Bus;
using MIS.Infrastructure.Services.TaxPayer;
using MIS.Domain.PayerRegistration;
using MIS.Domain.Institution;
using MIS.Domain.ManageUser.User;
using static MIS.Infrastructure.Helpers.Constants;
using MIS.Domain.Contract;
using MIS.Domain.Months;
using MIS.Domain.TaxPeriod;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.RemittaManager;

namespace MIS.Infrastructure.Repositories
{
    public partial class WithholdingReturnRepository(MISDbContext dbContext, IUnitOfWork unitOfWork,
        IOptions<Helpers.AppSettings> appSettings, ICacheService cacheService, IUserContext userContext)
        : BaseRepository<WithholdingReturnsId, WithholdingReturn>(dbContext, unitOfWork), IWithholdingReturnRepository
    {
        /// <summary>
        /// Copied from the primary constructor parameters; dbContext and unitOfWork go only to the
        /// base repository.
        /// </summary>
        private readonly IOptions<Helpers.AppSettings> _appSettings = appSettings;
        private readonly ICacheService _cacheService = cacheService;
        private readonly IUserContext _userContext = userContext;

        public async Task<List<WithholdingReturnDto>> GetFilteredWithholdingsAsync(WTHFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter)
        {
            // The anonymous projection lets the filters below refer to AgencyCode, but that field
            // holds the same configured BIRCode for every row. So the agency filter keeps every
            // row when AgencyCodes contains BIRCode, and no rows when it does not.
            var withHoldingsQuery = _withHoldingReturns.Select(x => new
            {
                AgencyCode = _appSettings.Value.BIRCode,
                AgencyName = "BOARD OF INTERNAL REVENUE",
                x.NameOfContractor,
                x.AddressOfBusinessOutfit,
                x.NatureOfContract,
                x.ContractSum,
                x.PercentOfTaxWithHeld,
                x.AmountWithHeld,
                x.CreatedBy,
                x.CreatedOn,
                x.InstitutionId,
                x.IsDeleted,
                x.PeriodId,
                x.ReturnType,
                x.TaxAgentReferenceNumber,
                x.TaxAgentUtin,
                x.TaxYear,
                x.MonthId,
                x.MonthsMonthId,
                x.TypeOfReturn,
                x.WhtTransReferenceNumber,
                x.ReturnFileName,
                x.ReturnFilePath,
                x.ExpectedAmountWithHeld,
                x.AmountPaid,
                x.AmountPaidOn,
                x.WorkedOn,
                x.Id
            });

            // Each filter that is set appends "_" plus its value, in the fixed order start, end,
            // UTIN, tax type, agency codes. With start and UTIN set, the key ends "_{start}_{utin}". With no
            // filters it is empty, and all unfiltered calls for a user share one entry.
            var cacheKey = $"";

            if (filter.StartDate != null)
            {
                cacheKey += $"_{filter.StartDate}";
                // Both date bounds are inclusive, so a row created exactly at StartDate or EndDate
                // is kept; the null check just above is what lets the closure read .Value.
                withHoldingsQuery = withHoldingsQuery.Where(x => x.CreatedOn >= filter.StartDate!.Value);
            }
            if (filter.EndDate != null)
            {
                cacheKey += $"_{filter.EndDate}";
                withHoldingsQuery = withHoldingsQuery.Where(x => x.CreatedOn <= filter.EndDate!.Value);
            }
            // A UTIN or tax type that is null, empty or whitespace counts as unset, so it neither
            // filters rows nor changes the key.
            if (!string.IsNullOrWhiteSpace(filter.TaxAgentUtin))
            {
                cacheKey += $"_{filter.TaxAgentUtin}";
                withHoldingsQuery = withHoldingsQuery.Where(x => x.TaxAgentUtin == filter.TaxAgentUtin);
            }
            if (!string.IsNullOrWhiteSpace(filter.WTHTaxType))
            {
                cacheKey += $"_{filter.WTHTaxType}";
                withHoldingsQuery = withHoldingsQuery.Where(x => x.TypeOfReturn == filter.WTHTaxType);
            }
            if (filter.AgencyCodes != null && filter.AgencyCodes.Length != 0)
            {
                // Agency codes go into the cache key, joined by commas.
                cacheKey += $"_{string.Join(",", filter.AgencyCodes)}";
                withHoldingsQuery = withHoldingsQuery.Where(x => filter.AgencyCodes.Contains(x.AgencyCode));
            }
            // The key is built from UserId, so different users never share cached lists; for user
            // 42 filtering only by UTIN "U1" the key is "_Withholdings_42_U1".
            var institutionId = _userContext.UserId;            
            var withHoldingsCacheKeys = $"_Withholdings_{institutionId}{cacheKey}";

            // Nothing above has touched the database; the deferred query only runs if the cache
            // service invokes this loader, and ToListAsync is what materialises it.
            var withHoldings = await _cacheService.GetAsync(withHoldingsCacheKeys, async _ =>
            {
                return await withHoldingsQuery.Select(x => new WithholdingReturnDto(
                    x.AgencyCode, x.AgencyName, x.NameOfContractor,
                    x.AddressOfBusinessOutfit, x.NatureOfContract, x.ContractSum,
                    x.PercentOfTaxWithHeld, x.AmountWithHeld, x.CreatedBy, x.CreatedOn, x.InstitutionId, x.IsDeleted,
                    x.PeriodId, x.ReturnType, x.TaxAgentReferenceNumber, x.TaxAgentUtin, x.TaxYear,
                    x.MonthId, x.MonthsMonthId, x.TypeOfReturn, x.WhtTransReferenceNumber, x.ReturnFileName,
                    x.ReturnFilePath, x.ExpectedAmountWithHeld, x.AmountPaid, x.AmountPaidOn, x.WorkedOn, x.Id)).ToListAsync();
            });
            // Archives are fetched with their own filter after the cache lookup, so the join
            // reflects the archive filter passed to this call.
            var taxPayersArchive = await GetFilteredTaxPayerArchivesAsync(taxPayerArchiveFilter);
            // GroupJoin followed by SelectMany over DefaultIfEmpty gives a left join: a
            // withholding with two archive rows on its UTIN appears twice, and one with none still
            // appears once. Every DTO is built from the withholding's fields only.
            var withholdings = withHoldings.GroupJoin(taxPayersArchive,
                a => a.TaxAgentUtin, // join withholdigs with the TaxpayersArchive 
                t => t.Id!.Value,
                (a, tempGroup) => new
                {
                    a,
                    tempGroup
                })
              .SelectMany(z => z.tempGroup.DefaultIfEmpty(), (a, t) => new WithholdingReturnDto(
                  a.a.AgencyCode, a.a.AgencyName, a.a.NameOfContractor,
            a.a.AddressOfBusinessOutfit, a.a.NatureOfContract, a.a.ContractSum,
            a.a.PercentOfTaxWithHeld, a.a.AmountWithHeld, a.a.CreatedBy, a.a.CreatedOn, a.a.InstitutionId, a.a.IsDeleted,
            a.a.PeriodId, a.a.ReturnType, a.a.TaxAgentReferenceNumber, a.a.TaxAgentUtin, a.a.TaxYear,
            a.a.MonthId, a.a.MonthsMonthId, a.a.TypeOfReturn, a.a.WhtTransReferenceNumber, a.a.ReturnFileName,
            a.a.ReturnFilePath, a.a.ExpectedAmountWithHeld, a.a.AmountPaid, a.a.AmountPaidOn, a.a.WorkedOn, a.a.Id));
            // ToList runs the deferred in-memory join once and hands the caller a concrete list.
            return withholdings.ToList();
        }
        /// <summary>
        /// Fetches one return by id with the same projection as the listing, including the
        /// configured BIRCode and fixed agency name. It skips the cache, the filters and the
        /// archive join.
        /// </summary>
        public async Task<WithholdingReturnDto> GetWithholdingReturns(WithholdingReturnsId id)
        {
            var query = _withHoldingReturns.Where(x => x.Id == id).Select(x => new WithholdingReturnDto(
                         _appSettings.Value.BIRCode,
                         "BOARD OF INTERNAL REVENUE",
                         x.NameOfContractor,
                         x.AddressOfBusinessOutfit,
                         x.NatureOfContract,
                         x.ContractSum,
                         x.PercentOfTaxWithHeld,
                         x.AmountWithHeld,
                         x.CreatedBy,
                         x.CreatedOn,
                         x.InstitutionId,
                         x.IsDeleted,
                         x.PeriodId,
                         x.ReturnType,
                         x.TaxAgentReferenceNumber,
                         x.TaxAgentUtin,
                         x.TaxYear,
                         x.MonthId,
                         x.MonthsMonthId,
                         x.TypeOfReturn,
                         x.WhtTransReferenceNumber,
                         x.ReturnFileName,
                         x.ReturnFilePath,
                         x.ExpectedAmountWithHeld,
                         x.AmountPaid,
                         x.AmountPaidOn,
                         x.WorkedOn,
                         x.Id));
            // FirstOrDefaultAsync runs the query and yields the type's default value when no row
            // has that id. Callers must handle that case rather than expect an exception.
            return await query.FirstOrDefaultAsync();
        }
    }
}
