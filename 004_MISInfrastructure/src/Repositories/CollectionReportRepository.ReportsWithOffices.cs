/*
 * Provides the FirstOrDefaultAsync extension used to probe the table cache.
 */
using Microsoft.EntityFrameworkCore;
using MIS.Application.Abstractions.Caching;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.Collections.CollectionsReportArchive;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;


namespace MIS.Infrastructure.Repositories
{
    internal partial class CollectionReportRepository: Repository<CollectionsReportArchive, PaymentId>, ICollectionReportRepository
    {
        /// <summary>
        /// Picks one of three sources for the report rows. If the table cache has a row, it filters
        /// that table. Otherwise it uses the shared cache entry under cacheGKey. If that entry is
        /// also absent, it rebuilds the rows from the collection query and the payer archives.
        /// Every path applies both filters before returning a list.
        /// </summary>
        public async Task<List<CollectionReportDto>> CollectionReportsAsync(
            CollectionFilter filter,
            TaxPayerArchiveFilter? taxPayerArchiveFilter)
        {
            // A single row is enough to choose the table path. The table rows already carry office
            // and LGA data, so no archive lookups are needed there.
            var cache = await _collectionReportCaches.FirstOrDefaultAsync();
            // An empty table cache falls through to the shared cache and then to a fresh build.
            if (cache == null){
                // A null result means nothing is stored under cacheGKey. It sends control into the
                // rebuild branch below.
                var  results = await _cacheService.GetAsync<IEnumerable<CollectionReportDto>?>(cacheGKey);
                if (results == null)
                {
                    // Only the collection filter is applied at this point. The taxpayer archive
                    // filter is applied later by FilterCacheResult on the projected rows.
                    var _query =  GetCollectionReportsIQueriableAsync(filter);
                    // The HashSet holds each payer id once, so a payer with many payments is sent
                    // only once in AgentUtins.
                    var allTauxPayers = _query.Result.Select(x => x.PayerID).ToHashSet();
                    // Fetches the archives of every payer that appears in the query rows. These
                    // decide which archives from the caller's filter are kept below.
                    var _regArchive =  await _payerService.GetRelevantTaxPayersArchivesAsync(new TaxPayerArchiveFilter { AgentUtins = allTauxPayers});
                    var _regArchive2 = _regArchive;
                    // Fetches the archives that match the caller's archive filter. This may be
                    // passed as null here.
                    var allTauxPayers2 = await _payerService.GetFilteredTaxPayerArchivesAsync(taxPayerArchiveFilter);
                    // Keeps archives that match the caller's filter, also appear in the
                    // payer-based list by Id, and have a non-empty office name. For example, if
                    // the filter yields Id 1 with office "  North " and Id 2 with "", and the
                    // payer list holds Ids 1 and 3, the dictionary becomes {1: "North"}. Each
                    // candidate is checked with a linear Any over the payer list. Two kept
                    // archives with the same Id make ToDictionary throw.
                    var revenueOffices = (from archive1 in allTauxPayers2.ToList()
                                          where _regArchive2.Any(archive2 => archive2.Id == archive1.Id)
                                          select archive1 into x
                                          where !string.IsNullOrEmpty(x.RevenueOfficeName)
                                          select x

                        ).ToList<TaxPayerArchiveResult>()
                       .ToDictionary(k => k.Id!.Value, v => new MyOffice
                        {
                            // The office id is nullable. A matched archive with no office id
                            // yields an empty RevenueOfficeId string rather than the headquarters
                            // id.
                            Id = v.RevenueOfficeId,
                            Name = v.RevenueOfficeName.Trim(),
                            LgaID = v.LgaId,
                            LgaName = v.LgaName
                        });
                    // Payers with no matching office entry, including a null PayerID (looked up as
                    // "~"), fall back to the headquarters office id and name, LGA id "0" and an
                    // unclassified LGA name. The projected rows then pass through the same filter
                    // as shared-cache results, so payers outside the archive filter are excluded.
                    return FilterCacheResult(_query.Result.Select(cr => new CollectionReportDto
                    {
                        RevenueOfficeId = revenueOffices.ContainsKey(cr.PayerID ?? "~") ? 
                        revenueOffices[cr.PayerID ?? "~"].Id.ToString() : headquarterRevenuneOfficeId.ToString(),
                        RevenueOfficeName = revenueOffices.ContainsKey(cr.PayerID ?? "~") ?
                        revenueOffices[cr.PayerID ?? "~"].Name : headquaterName,
                        LgaId = revenueOffices.ContainsKey ( cr.PayerID ?? "~")?
                        revenueOffices[cr.PayerID ?? "~"].LgaID : "0",
                        LgaName = revenueOffices.ContainsKey(cr.PayerID ?? "~") ? 
                        revenueOffices[cr.PayerID ?? "~"].LgaName : "Unclassiffied LGA",
                        PaymentRefNumber = cr.PaymentRefNumber,
                        PaymentDate = cr.PaymentDate,
                        PaymentDateFormatted = cr.PaymentDateFormatted,
                        PayerID = cr.PayerID,
                        PayerName = cr.PayerName,
                        TelephoneNumber = cr.TelephoneNumber,
                        Amount = cr.Amount,
                        AmountFormatted = cr.AmountFormatted,
                        RevenueListID = cr.RevenueListID,
                        RevenueCode = cr.RevenueCode,
                        RevenueName = cr.RevenueName,
                        AgencyCode = cr.AgencyCode,
                        AgencyName = cr.AgencyName,
                        BranchListID = cr.BranchListID,
                        BranchCode = cr.BranchCode,
                        BranchName = cr.BranchName,
                        BankCode = cr.BankCode,
                        BankName = cr.BankName,
                        BankNameBranchName = cr.BankNameBranchName,
                        PaymentMethod = cr.PaymentMethod,
                        ChequeStatus = cr.ChequeStatus,
                        PaymentStatus = cr.PaymentStatus,
                        DateChequeReturned = cr.DateChequeReturned,
                        Month = cr.Month,
                        MonthName = cr.MonthName,
                        Year = cr.Year,
                        MonthYear = cr.MonthYear,
                        ChannelName = cr.ChannelName,
                        ChequeValueDate = cr.ChequeValueDate,
                        ReversalId = cr.ReversalId,
                        ReceiptNo = cr.ReceiptNo,
                        ControlNumber = cr.ControlNumber,
                        Provider = cr.Provider,
                        PayerAddress = cr.PayerAddress,
                        AgencyShortName = cr.AgencyShortName,
                        IsReversed = cr.IsReversed,
                        MerchantCode = cr.MerchantCode,
                        Channel = cr.Channel,
                        ProviderCode = cr.ProviderCode,
                        ChannelCode = cr.ChannelCode,
                        PayerUtin = cr.PayerUtin,
                        DratetraReceipt = cr.DratetraReceipt,
                    }).ToList().AsQueryable(), filter, taxPayerArchiveFilter).ToList();
                }
                // Shared-cache results are filtered in memory by both filters here. Fresh results
                // return earlier after passing through the same filter.
                return FilterCacheResult(results.AsQueryable(), filter, taxPayerArchiveFilter).ToList();
            }
            // The table rows already hold office, LGA, PaymentId and PaymentBalance. The rebuild
            // path and the shared-cache path never set PaymentId or PaymentBalance, so those
            // fields stay at their defaults there.
            var result = await FilterTableCacheResult(filter, taxPayerArchiveFilter);
            // Each filtered table row is copied field by field into a DTO. Id is dereferenced with
            // the null-forgiving operator, so a row with a null Id throws.
            return result.Select(e => new CollectionReportDto
            {
                PaymentId = e.Id!.Value,
                PaymentRefNumber = e.PaymentRefNumber,
                PaymentDate = e.PaymentDate,
                PaymentDateFormatted = e.PaymentDateFormatted,
                PayerID = e.PayerID,
                PayerName = e.PayerName,
                TelephoneNumber = e.TelephoneNumber,
                Amount = e.Amount,
                AmountFormatted = e.AmountFormatted,
                RevenueListID = e.RevenueListID,
                RevenueCode = e.RevenueCode,
                RevenueName = e.RevenueName,
                AgencyCode = e.AgencyCode,
                AgencyName = e.AgencyName,
                BranchListID = e.BranchListID,
                BranchCode = e.BranchCode,
                BranchName = e.BranchName,
                BankCode = e.BankCode,
                BankName = e.BankName,
                BankNameBranchName = e.BankNameBranchName,
                PaymentMethod = e.PaymentMethod,
                ChequeStatus = e.ChequeStatus,
                PaymentStatus = e.PaymentStatus,
                DateChequeReturned = e.DateChequeReturned,
                Month = e.Month,
                MonthName = e.MonthName,
                Year = e.Year,
                MonthYear = e.MonthYear,
                ChannelName = e.ChannelName,
                ChequeValueDate = e.ChequeValueDate,
                ReversalId = e.ReversalId,
                ReceiptNo = e.ReceiptNo,
                ControlNumber = e.ControlNumber,
                Provider = e.Provider,
                PayerAddress = e.PayerAddress,
                AgencyShortName = e.AgencyShortName,
                IsReversed = e.IsReversed,
                MerchantCode = e.MerchantCode,
                Channel = e.Channel,
                ProviderCode = e.ProviderCode,
                ChannelCode = e.ChannelCode,
                PayerUtin = e.PayerUtin,
                DratetraReceipt = e.DratetraReceipt,
                RevenueOfficeId = e.RevenueOfficeId,
                RevenueOfficeName = e.RevenueOfficeName,
                LgaId = e.LgaId,
                LgaName = e.LgaName,
                PaymentBalance = e.PaymentBalance,
            }).ToList();
        }

        /// <summary>
        /// Returns collections for one revenue code within a date range. The agency and location
        /// filters are narrowed as described below.
        /// </summary>
        public async Task<IQueryable<CollectionReportDto>> GetTransactionDetailsByRevenueCodeAsync(DateTime startDate,
            DateTime endDate, string[]? agencyCodes, string[]? agencyLocations, string revenueCode, string? agencyCode, CancellationToken cancellationToken)
        {
             // A single agencyCode replaces the agencyCodes array. For example, agencyCode "A1"
             // with agencyCodes ["B","C"] filters on ["A1"] only. Locations go into the taxpayer
             // archive filter, not the collection filter.
             var transactions = CollectionReportsLocal(new CollectionFilter
                 { StartDate = startDate, EndDate = endDate, AgencyCodes = agencyCode is null ? agencyCodes : [agencyCode], RevenueCode = revenueCode }, new TaxPayerArchiveFilter { AgencyLocations = agencyLocations });
             // The result is handed back as an IQueryable so callers can compose further queries
             // on it.
             return transactions.AsQueryable(); 
          
        }


        /// <summary>
        /// Holds the office and LGA values for one archive entry. These feed the rebuild path's
        /// lookup by payer id.
        /// </summary>
        private class MyOffice
        {
            public int? Id { get; set; }
            /// <summary>
            /// Trimmed when built, so padded archive names are returned without surrounding spaces.
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// Copied as given from the archive. The fallback for unmatched payers is "0".
            /// </summary>
            public string LgaID { get; set; }
            public string LgaName { get; set; }
        }
    }
}
