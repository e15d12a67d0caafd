/*
 * Reads withholding returns along two paths and tags each with a revenue office. The database path
 * projects the returns, narrows them by an optional filter, and left-joins them in memory with
 * taxpayers that have an office. Rows with no matching taxpayer get the headquarters office, and
 * GetWithholdingsFromadatabase then re-tags the list and stores it under one cache key. The
 * cache-table path reads the stored rows. When refreshDB is false and some row has no office name,
 * it fills offices from a one-entry dictionary and saves the rows from a background task that
 * reports progress through CacheStatusChecker.ImportWHTRunning.
 */
using Microsoft.EntityFrameworkCore;
using MIS.Domain.CacheDBStrategy.WithholdingReturn;
using MIS.Domain.Filter;
using MIS.Domain.WithholdingReturn;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace MIS.Infrastructure.Repositories
{
    public partial class WithholdingReturnRepository
    {
        /// <summary>
        /// Returns the list held under the "WithholdingReturnAll" cache key when it exists; a cache
        /// error is swallowed and loading falls through to the database, which is read on every miss
        /// whatever refreshDB says.
        /// </summary>
        public async Task<List<WithholdingReturnDto>> GetWithholdingsFromadatabase(bool refreshDB)
        {
            List<WithholdingReturnDto> withHolding = [];
            // The key carries no filter or period, so the single entry stands for every
            // withholding return.
            string key = "WithholdingReturnAll";

            #region From cache

            try
            {
                #region begin block with catching of errors from none key connection
                // The existence check comes first so that a missing entry goes straight to the
                // database path below without a read.
                if (await _cache.IsKeyExist(key).ConfigureAwait(false))
                {
                    // The read is typed on WithholdingReturnDto, and its result is passed through
                    // _mapper to build the List<WithholdingReturnDto> that is returned.
                    var withholdings = await _cache.TryGetValueAsync<WithholdingReturnDto>(new Cachekeys { Key = key }).ConfigureAwait(false);
                    var cacheresult = _mapper.Map<List<WithholdingReturnDto>>(withholdings);
                    return cacheresult;
                }
                #endregion
            }
            catch (Exception ex)
            {

            }
            #endregion


            // Passing null skips every filter, so all rows of WithholdingReturns are loaded, each
            // already tagged with a taxpayer's office or the headquarters fallback by the join
            // inside that method.
            withHolding = (await GetWithholdingReturnsFromDatabase(null)).ToList();




            // Read synchronously with ToList and limited to taxpayers with a RevenueOfficeId, the
            // same set the database method joins against. Ids must be unique among the rows that
            // have an office name, because ToDictionary throws on a repeated key.
            var taxpayer = _graphQLDbContext.Taxpayer.Where(tt => tt.RevenueOfficeId != null)
                                        .Select(k =>new{k.Id,
                                            k.RevenueOfficeId,k.RevenueOfficeName,
                                            FullName = k.TaxpayerName +" "+ k.LastName +" "+ k.MiddleName
                                        }).ToList();

            // The dictionary has no "~" entry unless a taxpayer has that Id. So a row whose UTIN
            // is unknown or blank keeps its existing office.
            var revenueOffices = taxpayer.Where(x => !string.IsNullOrEmpty(x.RevenueOfficeName)).ToDictionary(k => k.Id.Value, v => new MyOffice
            {
                Id = v.RevenueOfficeId,
                Name = v.RevenueOfficeName.Trim(),
            });


            // For a UTIN found in the dictionary, the office Id equals the one the join already
            // set and the name becomes its trimmed form. For example, a row joined to a taxpayer
            // whose office name is " North " keeps its office Id and gets "North".
            withHolding = PopulateWithholdingWithOfficeTaxpayersVault(withHolding, revenueOffices);





            // Stores whatever was built, so later calls return it from the cache.
            await _cache.CacheTryGetValueSetAsync(key,withHolding).ConfigureAwait(false);

            return withHolding;
        }



        /// <summary>
        /// Builds the full DTO list from WithholdingReturns, applying each filter field that is set
        /// as an AND condition; a null filter returns every row. The office comes from the matching
        /// taxpayer or, when none matches, from the headquarterRevenuneOfficeId and headquaterName
        /// fields.
        /// </summary>
        async Task<List<WithholdingReturnDto>> GetWithholdingReturnsFromDatabase(WTHFilter filter)
        {
            

            // The projection keeps the query composable, so the Where calls below are added before
            // anything is read, and only the listed columns are fetched.
            var withHoldingsQuery = _graphQLDbContext.WithholdingReturns
                                                .Select(qq => new
                                                {
                                                    qq.TaxAgentReferenceNumber,
                                                    qq.WorkedOn,
                                                    qq.AgencyCode,
                                                    qq.AgencyName,
                                                    qq.NameOfContractor,
                                                    qq.AddressOfBusinessOutfit,
                                                    qq.NatureOfContract,
                                                    qq.ContractSum,
                                                    qq.AmountWithHeld,
                                                    qq.CreatedBy,
                                                    qq.CreatedOn,
                                                    qq.InstitutionId,
                                                    qq.IsDeleted,
                                                    qq.PeriodId,
                                                    qq.ReturnType,
                                                    qq.TaxAgentUtin,
                                                    qq.TaxYear,
                                                    qq.MonthId,
                                                    qq.MonthsMonthId,
                                                    qq.TypeOfReturn,
                                                    qq.WhtTransReferenceNumber,
                                                    qq.ReturnFileName,
                                                    qq.ReturnFilePath,
                                                    qq.ExpectedAmountWithHeld,
                                                    qq.AmountPaid,
                                                    qq.AmountPaidOn,
                                                    qq.PercentOfTaxWithHeld,
                                                    qq.FiscalPeriodId,
                                                    qq.Id
                                                });

            if (filter != null)
            {
                #region Use Filter

                // A blank or whitespace UTIN adds no condition.
                if (!string.IsNullOrWhiteSpace(filter.TaxPayerUtin))
                {
                    withHoldingsQuery = withHoldingsQuery.Where(qq => qq.TaxAgentUtin == filter.TaxPayerUtin);
                }

                if (!string.IsNullOrWhiteSpace(filter.AgencyCode))
                {
                    // Agency code "1" selects every return of type "1" whatever its AgencyCode.
                    // Any other code, say "12", selects type "5" returns whose AgencyCode is "12".
                    withHoldingsQuery = withHoldingsQuery.Where(qq => filter.AgencyCode == "1"
                            ? qq.TypeOfReturn == "1" : (qq.TypeOfReturn == "5" && qq.AgencyCode == filter.AgencyCode));
                }

                if (filter.RevenueOfficeId != null)
                {
                    // Same pattern keyed by office: the headquarters id selects type "1" returns,
                    // and any other id, say 7, selects type "5" returns whose AgencyCode is "7".
                    // When the agency filter is also set both apply, so agency "12" with office 7
                    // matches no row.
                    withHoldingsQuery = withHoldingsQuery.Where(qq => filter.RevenueOfficeId == headquarterRevenuneOfficeId
                            ? qq.TypeOfReturn == "1" : (qq.TypeOfReturn == "5" && qq.AgencyCode == filter.RevenueOfficeId.ToString()));
                }

                if (filter.TaxYear != null)
                {
                    withHoldingsQuery = withHoldingsQuery.Where(qq => qq.TaxYear == filter.TaxYear);
                }
                if (filter.TaxMonth != null)
                {
                    // The month filter compares MonthsMonthId, not MonthId.
                    withHoldingsQuery = withHoldingsQuery.Where(qq => qq.MonthsMonthId == filter.TaxMonth);
                }
                #endregion
            }

            // Loaded as a separate list because the join below runs in memory between two lists,
            // not in the database.
            var taxpayer = _graphQLDbContext.Taxpayer.Where(tt => tt.RevenueOfficeId != null)
                                        .Select(k =>new{k.Id,
                                            k.RevenueOfficeId,k.RevenueOfficeName,
                                            FullName = k.TaxpayerName +" "+ k.LastName +" "+ k.MiddleName
                                        }).ToList();

            // Runs the composed query; every filter above is applied by the database at this
            // point.
            var withHoldings = await withHoldingsQuery.ToListAsync();

// Left join on UTIN. A return whose UTIN matches no listed taxpayer, including one whose taxpayer
// has no RevenueOfficeId, gets the headquarters office. A UTIN matching two taxpayer rows yields
// two DTOs.
var finalResult = from a in withHoldings

                              join tempGroup in taxpayer
                              on a.TaxAgentUtin equals tempGroup.Id.Value into tempResult
                              from t in tempResult.DefaultIfEmpty()


                              select new WithholdingReturnDto
                              {
                                  // LgaId and LgaName are not set on this path.
                                  AgencyCode = a.AgencyCode,
                                  AgencyName = a.AgencyName,
                                  WithholdingReturnId = a.Id.returnID,
                                  NameOfContractor = a.NameOfContractor,
                                  AddressOfBusinessOutfit = a.AddressOfBusinessOutfit,
                                  NatureOfContract = a.NatureOfContract,
                                  ContractSum = a.ContractSum,
                                  AmountWithHeld = a.AmountWithHeld,
                                  CreatedBy = a.CreatedBy,
                                  CreatedOn = a.CreatedOn,
                                  InstitutionId = a.InstitutionId,
                                  IsDeleted = a.IsDeleted,
                                  PeriodId = a.PeriodId,
                                  ReturnType = a.ReturnType,
                                  TaxAgentReferenceNumber = a.TaxAgentReferenceNumber,
                                  TaxAgentUtin = a.TaxAgentUtin,
                                  TaxYear = a.TaxYear,
                                  MonthId = a.MonthId,
                                  MonthsMonthId = a.MonthsMonthId,
                                  TypeOfReturn = a.TypeOfReturn,
                                  WhtTransReferenceNumber = a.WhtTransReferenceNumber,
                                  ReturnFileName = a.ReturnFileName,
                                  ReturnFilePath = a.ReturnFilePath,
                                  ExpectedAmountWithHeld = a.ExpectedAmountWithHeld,
                                  AmountPaid = a.AmountPaid,
                                  AmountPaidOn = a.AmountPaidOn,
                                  WorkedOn = a.WorkedOn,
                                  PercentOfTaxWithHeld = a.PercentOfTaxWithHeld,
                                  FiscalPeriodId = a.FiscalPeriodId,

                                  RevenueOfficeId = t != null ? t.RevenueOfficeId : headquarterRevenuneOfficeId,
                                  RevenueOfficeName = t!= null ? t.RevenueOfficeName : headquaterName,
                              };

var results = finalResult.ToList();

            return results;
        }


        /// <summary>
        /// Reads every row of the WithholdingReturnCache table without tracking and maps it to
        /// WithholdingReturnDto. When refreshDB is true, rows are returned as stored; otherwise one
        /// row with a null office name is enough to trigger the office fill for the whole list.
        /// </summary>
        async Task<List<WithholdingReturnDto>> GetWithholdingReturnsFromCache(bool refreshDB)
        {
            List<WithholdingReturnCache> query = new();

            query = await _graphQLDbContextCache.WithholdingReturnCache.AsNoTracking().ToListAsync();

            if (!refreshDB)
            {
                // Only tests whether such a row exists; the fill then walks every loaded row, not
                // just those with a null name.
                var locationOfficeQuery_ = await _graphQLDbContextCache.WithholdingReturnCache
                    .Where(p => p.RevenueOfficeName == null).FirstOrDefaultAsync();

                if (locationOfficeQuery_ != null)
                {
                    // The call is not awaited, but the called method has no await of its own. Its
                    // in-memory updates to query therefore finish before this line returns and
                    // appear in the mapping below; only its database save runs later on another
                    // task.
                    PopulateWithholdingEmptyOfficeTaxpayers(query);
                }
                
            }

            #region From cache

            // Convert.ToInt64 turns the stored Id into the long WithholdingReturnId and throws
            // when the value cannot be converted.
            var datfromcache = query.Select(a => new WithholdingReturnDto
            {
                WithholdingReturnId = Convert.ToInt64(a.Id),
                TaxAgentUtin = a.TaxAgentUtin,
                NameOfContractor = a.NameOfContractor,
                AddressOfBusinessOutfit = a.AddressOfBusinessOutfit,
                NatureOfContract = a.NatureOfContract,
                ContractSum = a.ContractSum,
                AmountWithHeld = a.AmountWithHeld,
                CreatedBy = a.CreatedBy,
                CreatedOn = a.CreatedOn,
                InstitutionId = a.InstitutionId,
                IsDeleted = a.IsDeleted,
                PeriodId = a.PeriodId,
                ReturnType = a.ReturnType,
                TaxAgentReferenceNumber = a.TaxAgentReferenceNumber,
                TaxYear = a.TaxYear,
                MonthId = a.MonthId,
                MonthsMonthId = a.MonthsMonthId,
                TypeOfReturn = a.TypeOfReturn,
                WhtTransReferenceNumber = a.WhtTransReferenceNumber,
                ReturnFileName = a.ReturnFileName,
                ReturnFilePath = a.ReturnFilePath,
                ExpectedAmountWithHeld = a.ExpectedAmountWithHeld,
                AmountPaid = a.AmountPaid,
                AmountPaidOn = a.AmountPaidOn,
                WorkedOn = a.WorkedOn,
                PercentOfTaxWithHeld = a.PercentOfTaxWithHeld,
                FiscalPeriodId = a.FiscalPeriodId,

                RevenueOfficeId = a.RevenueOfficeId,
                RevenueOfficeName = a.RevenueOfficeName,
                LgaId = a.LgaId,
                LgaName = a.LgaName,
                AgencyCode = a.AgencyCode,
                AgencyName = a.AgencyName
            }).AsQueryable();

            #endregion


            // AsQueryable and AsEnumerable only change the static type; the list is built here in
            // memory.
            var datafromCache = datfromcache.AsEnumerable().ToList();

            return datafromCache;
        }

        /// <summary>
        /// Fills revenueOffices with at most one entry, keyed by the trimmed Id, taken from
        /// taxpayers whose Id is in the fixed two-element list.
        /// </summary>
        void LoadDictRevenueOffice(out Dictionary<string, MyOffice> revenueOffices)
        {
            List<string> taxpayers = ["xx3e3131", "TP124"];

            // No ordering is applied, so when more than one listed taxpayer has an office name,
            // the order the database returns decides which one becomes the single entry. Distinct
            // drops rows that repeat all four projected values.
            var allOffices = _graphQLDbContext.Taxpayer.Where(p =>
                                        taxpayers.Contains(p.Id.Value)).Select(t => new
                                        {
                                            t.Id,
                                            t.RevenueOfficeId,
                                            t.RevenueOfficeName,
                                            t.TaxpayerName
                                        })
                                        .Distinct().ToList();

            //Disables group for now => Selects the first;
            revenueOffices = allOffices
                            .Where(t => !string.IsNullOrEmpty(t.RevenueOfficeName))
                            .Take(1)
                            .ToDictionary(k => k.Id.Value.Trim(), v => new MyOffice()
                            {
                                Id = v.RevenueOfficeId,
                                Name = v.RevenueOfficeName.Trim(),
                            });
        }

        /// <summary>
        /// Returns new DTO objects and leaves the input list unchanged. The key is the UTIN, or "~"
        /// when it is blank, and the office Id and name come together from one entry or are both
        /// kept. LgaId and LgaName are not copied. Example: UTIN "T1" with entry {Id 3, Name
        /// "North"} gets 3 and "North", while an unknown UTIN keeps its values.
        /// </summary>
        List<WithholdingReturnDto> PopulateWithholdingWithOfficeTaxpayersVault(List<WithholdingReturnDto> withholdingReturns, Dictionary<string, MyOffice> revenueOffices)
        {
            //Retag record to ensure the revenue offices corresponding with their taxpayers or use the office, tax payer was registered with. More logically, this might not be important
            return withholdingReturns.Select(w => new WithholdingReturnDto
            {
                RevenueOfficeId = revenueOffices.ContainsKey(string.IsNullOrWhiteSpace(w.TaxAgentUtin) ? "~" : w.TaxAgentUtin) ? revenueOffices[string.IsNullOrWhiteSpace(w.TaxAgentUtin) ? "~" : w.TaxAgentUtin].Id : w.RevenueOfficeId,
                RevenueOfficeName = revenueOffices.ContainsKey(string.IsNullOrWhiteSpace(w.TaxAgentUtin) ? "~" : w.TaxAgentUtin) ? revenueOffices[string.IsNullOrWhiteSpace(w.TaxAgentUtin) ? "~" : w.TaxAgentUtin].Name : w.RevenueOfficeName,

                AgencyCode = w.AgencyCode,
                AgencyName = w.AgencyName,
                WithholdingReturnId = w.WithholdingReturnId,
                NameOfContractor = w.NameOfContractor,
                AddressOfBusinessOutfit = w.AddressOfBusinessOutfit,
                NatureOfContract = w.NatureOfContract,
                ContractSum = w.ContractSum,
                AmountWithHeld = w.AmountWithHeld,
                CreatedBy = w.CreatedBy,
                CreatedOn = w.CreatedOn,
                InstitutionId = w.InstitutionId,
                IsDeleted = w.IsDeleted,
                PeriodId = w.PeriodId,
                ReturnType = w.ReturnType,
                TaxAgentReferenceNumber = w.TaxAgentReferenceNumber,
                TaxAgentUtin = w.TaxAgentUtin,
                TaxYear = w.TaxYear,
                MonthId = w.MonthId,
                MonthsMonthId = w.MonthsMonthId,
                TypeOfReturn = w.TypeOfReturn,
                WhtTransReferenceNumber = w.WhtTransReferenceNumber,
                ReturnFileName = w.ReturnFileName,
                ReturnFilePath = w.ReturnFilePath,
                ExpectedAmountWithHeld = w.ExpectedAmountWithHeld,
                AmountPaid = w.AmountPaid,
                AmountPaidOn = w.AmountPaidOn,
                WorkedOn = w.WorkedOn,
                PercentOfTaxWithHeld = w.PercentOfTaxWithHeld,
                FiscalPeriodId = w.FiscalPeriodId
            }).ToList();
        }   //end of PopulateWithholdingWithOfficeTaxpayersVault

        /// <summary>
        /// Overwrites offices in place on the passed entities, then saves them from a task nobody
        /// awaits. The caller therefore sees the new values at once, while the table is updated
        /// later.
        /// </summary>
        async Task PopulateWithholdingEmptyOfficeTaxpayers(List<WithholdingReturnCache> withholdingReturns)
        {
            LoadDictRevenueOffice(out var revenueOffices);




            foreach (var id in withholdingReturns)
            {
                // The lookup key is not trimmed while the dictionary keys are, so a UTIN with
                // surrounding spaces finds no entry. A null TaxAgentUtin makes TryGetValue throw
                // ArgumentNullException.
                if (revenueOffices.TryGetValue(id.TaxAgentUtin, out var revenueOffice))
                {
                    id.RevenueOfficeId = revenueOffice.Id;
                    id.RevenueOfficeName = revenueOffice.Name;
                }
            }




            // Batch bounds traced from firstId: Skip(0).Take(200) covers rows 0–199, then
            // Skip(200).Take(400) covers 200–599, then Skip(400).Take(600) covers 400–999. With
            // 250 rows the passes cover 0–199 and then 200–249, and the third pass is empty and
            // ends the loop.
            var firstId = 200;
            // The task is discarded, so nothing waits for it or observes its exceptions; a save
            // that throws leaves ImportWHTRunning at "Running".
            _ = Task.Run(async () =>
              {
                  // Interlocked.Exchange writes the shared static status with a full memory
                  // barrier, so other threads see the new value.
                  Interlocked.Exchange(ref CacheStatusChecker.ImportWHTRunning, "Running");

                  do
                  {
                      var subWithholdingReturn = withholdingReturns.Skip(firstId - 200).Take(firstId).ToList();
                      if (subWithholdingReturn is not { Count: > 0 })
                          break;

                      // The rows were read with AsNoTracking, so UpdateRange attaches them and
                      // marks every property modified, and SaveChangesAsync writes each whole row.
                      _graphQLDbContextCache.WithholdingReturnCache.UpdateRange(subWithholdingReturn);
                      await _graphQLDbContextCache.SaveChangesAsync();
                      firstId += 200;
                  } while (true);


                  // Reached only after the loop breaks on an empty batch.
                  Interlocked.Exchange(ref CacheStatusChecker.ImportWHTRunning, "Done");
              });

        }   //end of PopulateWithholdingEmptyOfficeTaxpayers
    }
}
