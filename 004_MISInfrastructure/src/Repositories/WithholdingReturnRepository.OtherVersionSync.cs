/*
 * Turns withholding returns into stored summaries and runs the withholding report procedures.
 * SaveWithholdingsToDBAsync loads rows through GetWithholdingsFromDatabase or
 * GetWithholdingsFromDatabaseCache, aggregates them in memory, and bulk inserts the results inside
 * one transaction of the chosen context, repeating the whole attempt on failure. The two
 * GetWithholdingSummaryAsync overloads and the two GetWithholdingDetailAsync overloads normalize
 * the filter they receive and write the changed values back onto the caller's object. They then
 * pick a case number from the office or agency code and run a stored procedure through Dapper. All
 * methods share the class's connection string, its two database contexts and its retry count.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using MIS.Application.Exceptions;
using MIS.Application.Interfaces;
using MIS.Domain.Abstractions;
using MIS.Domain.CacheDBStrategy.WithholdingReturn;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.WithholdingReturn;
using MIS.Infrastructure.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace MIS.Infrastructure.Repositories
{
    public partial class WithholdingReturnRepository : IWithholdingReturnRepository
    {
        /// <summary>
        /// Loads withholding returns from the main or cache database, collapses exact duplicates,
        /// and builds three result sets from them: yearly summaries per agent, per-payer categories
        /// and per-day payment histories. These are bulk inserted into the matching context, and
        /// the loaded returns are handed back to the caller. Any exception starts a new attempt
        /// until _retries attempts have run, then it is rethrown as a CommandException.
        /// </summary>
        public async Task<List<WithholdingReturnDto>> SaveWithholdingsToDBAsync(bool isFromCacheDB = false)
        {
            // Counts failed attempts for both catch blocks. It is declared outside the loop so the
            // count survives each continue.
            int trialTimes = 0;
            // Declared outside the loop so the list loaded by the successful attempt is still in
            // scope after break. A failed attempt's list is replaced by the next load.
            List<WithholdingReturnDto> withholdingReturns = null;
            while (true)
            {
                // On continue, break or throw, control leaves this using block, which disposes
                // conn. No connection from one attempt stays open into the next.
                using (SqlConnection conn = new SqlConnection(_connectionStr))
                {
                    // Each attempt gets its own 60-minute token. Only the bulk inserts receive it;
                    // the loads and the lookups run without it.
                    using var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromMinutes(60));
                    var ct = cancellationTokenSource.Token;
                    try
                    {
                        // This opens the repository's shared connection, not conn. The
                        // transaction is the target context's own, so the bulk inserts below run
                        // in it and a failed attempt rolls back the inserts before it.
                        OpenConnection();
                        conn.Open();

                        // The cast to DbContext gives both branches of the conditional one type so
                        // it compiles. The bulk inserts below must target this same context for
                        // the transaction to cover them: the cache branch inserts into
                        // _graphQLDbContextCache and the main branch into _graphQLDbContext,
                        // matching this choice. Leaving the try without a commit disposes the
                        // transaction, and an uncommitted transaction is rolled back when it is
                        // disposed.
                        using var trans = await (isFromCacheDB ? (DbContext)_graphQLDbContextCache : _graphQLDbContext).Database.BeginTransactionAsync(IsolationLevel.ReadCommitted);
                        // Passing false lets each loader fill in revenue offices when any cached
                        // row lacks a RevenueOfficeName.
                        withholdingReturns = isFromCacheDB ?
                            (await GetWithholdingsFromDatabaseCache(false)) : await GetWithholdingsFromDatabase(false);

                        // The key is every listed field joined as one string, with dates cut to
                        // the day, so rows that differ only by time of day fall into one group.
                        // TaxAgentReferenceNumber and ExpectedAmountWithHeld each appear twice;
                        // this repeats text in the key but does not change which rows group
                        // together. Only the first row of each group is kept.
                        var withholdingReturnsGrouped = withholdingReturns.GroupBy(a => a.TaxAgentReferenceNumber
                                                    + a.WithholdingReturnId
                                                    + a.NameOfContractor
                                                    + a.AddressOfBusinessOutfit
                                                    + a.NatureOfContract
                                                    + a.ContractSum
                                                    + a.AmountWithHeld
                                                    + a.CreatedBy
                                                    + a.CreatedOn.Date
                                                    + a.InstitutionId
                                                    + a.IsDeleted
                                                    + a.PeriodId
                                                    + a.ReturnType
                                                    + a.TaxAgentReferenceNumber
                                                    + a.TaxAgentUtin
                                                    + a.TaxYear
                                                    + a.MonthId
                                                    + a.MonthsMonthId
                                                    + a.TypeOfReturn
                                                    + a.WhtTransReferenceNumber
                                                    + a.ReturnFileName
                                                    + a.ReturnFilePath
                                                    + a.AmountPaid
                                                    + a.ExpectedAmountWithHeld
                                                    + a.ExpectedAmountWithHeld
                                                    + a.AmountPaidOn?.Date
                                                    + a.WorkedOn?.Date)
                                                    .Select(g => g.First())
                                                    .ToList().AsQueryable();

                        // There is one summary per TaxYear and TaxAgentReferenceNumber pair.
                        // TotalDuplicateRecords counts the raw rows for that pair minus the
                        // deduplicated ones. For example, 5 raw rows that collapse to 3 distinct
                        // rows give 2. TaxUtin and TaxAgentUtin both hold the reference number
                        // here.
                        var withholdingsSummary = withholdingReturnsGrouped.GroupBy(q => new { q.TaxYear, q.TaxAgentReferenceNumber })
                                            .AsQueryable()
                                            .Select(g => new WithholdingReturnSummaryDto
                                            {
                                                TaxUtin = g.Key.TaxAgentReferenceNumber,
                                                TaxYear = g.Key.TaxYear,
                                                TaxAgentUtin = g.Key.TaxAgentReferenceNumber,
                                                TotalDistinctRecords = g.AsQueryable().Count(),
                                                TotalDuplicateRecords = withholdingReturns.AsQueryable()
                                                                                      .Count(h => h.TaxYear == g.Key.TaxYear &&
                                                                                             h.TaxAgentReferenceNumber == g.Key.TaxAgentReferenceNumber)
                                                                                      - g.AsQueryable().Count(),

                                                TotalExpectedAmountToBeWithheld = g.Sum(s => s.ExpectedAmountWithHeld),
                                                TotalAmountWithness = g.Sum(s => s.AmountPaid),
                                                TotalDebtAmount = g.Sum(s => s.ExpectedAmountWithHeld) - g.Sum(s => s.AmountPaid)
                                            })
                                            .OrderBy(c => c.TaxYear)
                                            .ThenBy(o => o.TaxUtin)
                                            .Distinct()
                                            .ToList();

                        // Categories are grouped by TaxAgentUtin. TaxYear is the earliest year for
                        // that payer; it is left null when the data comes from the cache. The
                        // last-payment dates are taken over the group's own deduplicated rows.
                        // With agency code "34" split out, local payments use
                        // every other code and foreign payments use "34" only. In cache mode,
                        // local payments cover all of the group's rows and the foreign date is left null.
                        var withholdingCategories = withholdingReturnsGrouped.GroupBy(c => c.TaxAgentUtin)
                            .AsQueryable()
                            .Select(g => new WithholdingCategoryDto
                            {
                                TaxUtin = g.Key,
                                TaxYear = isFromCacheDB ? null : withholdingReturnsGrouped.AsQueryable()
                                                    .Where(q => q.TaxAgentUtin == g.Key)
                                                    .OrderBy(a => a.TaxYear)
                                                    .FirstOrDefault().TaxYear,
                                TotalAmountPaid = g.Sum(s => s.ExpectedAmountWithHeld),
                                TotalAmountWithness = g.Sum(s => s.AmountPaid),
                                TotalDebtAmount = (g.Sum(s => s.ExpectedAmountWithHeld) - g.Sum(s => s.AmountPaid)),
                                LastLocalPaymentDate = isFromCacheDB ?
                                                    g
                                                    .OrderByDescending(p => p.AmountPaidOn).Select(p => p.AmountPaidOn).FirstOrDefault() :
                                                    g
                                                    .Where(x => x.AgencyCode != "34")
                                                    .OrderByDescending(p => p.AmountPaidOn).Select(p => p.AmountPaidOn).FirstOrDefault(),
                                LastForeignPaymentDate = isFromCacheDB ? null : g
                                                        .Where(x => x.AgencyCode == "34")
                                                        .OrderByDescending(p => p.AmountPaidOn).Select(p => p.AmountPaidOn).FirstOrDefault(),
                            })
                            .OrderBy(a => a.TaxYear)
                            .ThenBy(a => a.TaxAgentUtin)
                            .Distinct()
                            .ToList();

                        // Groups payments by payer and the full AmountPaidOn value. The totals
                        // compare rows by date only, and rows with no AmountPaidOn are left out.
                        // Distinct counts unique WithholdingReturnIds in the raw rows for that
                        // payer and day, and duplicates are raw rows minus that. This sequence
                        // stays deferred until BulkInsertAsync enumerates it.
                        var dateOfPayments = withholdingReturnsGrouped
                            .Where(q => q.AmountPaidOn.HasValue)
                            .GroupBy(q => new { q.TaxAgentUtin, q.AmountPaidOn })
                            .AsQueryable()
                            .Select(g => new PaymentHistoryDto
                            {
                                TaxUtin = g.Key.TaxAgentUtin,
                                AmountPaidOn = g.Key.AmountPaidOn.Value.Date,

                                TotalDistinctRecords = withholdingReturns.AsQueryable()
                                                        .Where(x => x.AmountPaidOn.HasValue && x.AmountPaidOn.Value.Date == g.Key.AmountPaidOn.Value.Date &&
                                                       x.TaxAgentUtin == g.Key.TaxAgentUtin)
                                                       .GroupBy(j => j.WithholdingReturnId)
                                                       .Select(s => s.Key)
                                                       .ToList().Count(),

                                TotalDuplicateRecords = (withholdingReturns.AsQueryable()
                                                        .Where(x => x.AmountPaidOn.HasValue && x.AmountPaidOn.Value.Date == g.Key.AmountPaidOn.Value.Date &&
                                                       x.TaxAgentUtin == g.Key.TaxAgentUtin).Count()) -
                                                                    (withholdingReturns.AsQueryable()
                                                        .Where(x => x.AmountPaidOn.HasValue && x.AmountPaidOn.Value.Date == g.Key.AmountPaidOn.Value.Date &&
                                                       x.TaxAgentUtin == g.Key.TaxAgentUtin)
                                                       .GroupBy(j => j.WithholdingReturnId)
                                                       .Select(s => s.Key)
                                                       .ToList().Count()),

                                TotalExpectedAmountToBeWithheld = g.Sum(s => s.ExpectedAmountWithHeld),
                                TotalAmountWithness = g.Sum(s => s.AmountPaid),
                                TotalDebtAmount = (g.Sum(s => s.ExpectedAmountWithHeld) - g.Sum(s => s.AmountPaid)),
                                Description = isFromCacheDB ? "Imported from Cache" : "Imported from Database"
                            })
                            .OrderBy(c => c.TaxUtin)
                            .ThenBy(b => b.AmountPaidOn);

                        // Save the Update
                        if (isFromCacheDB)
                        {
                            // The office lookup runs only when at least one cache row still has no
                            // RevenueOfficeName. Its output does not feed the summaries above,
                            // because those were built before this step.
                            var getRevenueOfficeCacheDataResul = await _graphQLDbContextCache.WithholdingReturnCache.FirstOrDefaultAsync(t => t.RevenueOfficeName == null);
                            // The loader already ran the same null-name test on the table before
                            // building the list. Unless that first lookup stored office names, the
                            // test is still true here and a second lookup runs, this time on the
                            // DTO list and with the mode flag.
                            if (getRevenueOfficeCacheDataResul != null)
                            {
                                // The summaries, categories and payment rows were already built
                                // from withholdingReturns before this call, so nothing this lookup
                                // changes reaches the three inserts below.
                                await LookupInformationForCache(withholdingReturns, isFromCacheDB);
                            }

                            // The three inserts run one after another. If the second or third one
                            // fails, the earlier ones are undone with the transaction, and the
                            // next attempt reloads and rebuilds everything from the start. Each
                            // insert receives ct, so an insert that is still running when this
                            // attempt's 60-minute limit expires can be cancelled.
                            await _graphQLDbContextCache.Withholding.BulkInsertAsync(withholdingsSummary, null, ct);
                            await _graphQLDbContextCache.WithholdingCategory.BulkInsertAsync(withholdingCategories, null, ct);
                            // Enumerating dateOfPayments here is what runs its nested counts over
                            // the raw rows, once per payer and day group. On a large load this
                            // step costs more than the other two inserts.
                            await _graphQLDbContextCache.Payment.BulkInsertAsync(dateOfPayments, null, ct);
                        }
                        else
                        {
                            // Only taxpayers that have a non-empty office name go into the
                            // dictionary, keyed by Id. ToDictionary throws if one Id comes back
                            // with two distinct offices.
                            List<string> taxpayer = withholdingReturns.Select(x => x.TaxAgentUtin).ToList();
                            // EF Core translates Contains on the in-memory list into an IN list
                            // over taxpayer Ids. The list keeps null and repeated TaxAgentUtin
                            // values as they are. The Distinct runs in SQL, before the empty-name
                            // filter and ToDictionary, which run in memory.
                            var revenueOffices = (await _graphQLDbContext.Taxpayer.Where(p => taxpayer.Contains(p.Id.Value))
                                                                    .Select(t => new TaxPayerArchiveResult   {
                                                                        Id = t.Id,
                                                                        RevenueOfficeId = t.RevenueOfficeId,
                                                                        RevenueOfficeName = t.RevenueOfficeName,
                                                                        LgaId = t.LGA,
                                                                    })
                                                                    .Distinct().ToListAsync())
                                                                    .Where(t => !string.IsNullOrEmpty(t.RevenueOfficeName))
                                                                    .ToDictionary(k => k.Id.Value, v => new MyOffice()
                                                                    {
                                                                        Id = v.RevenueOfficeId,
                                                                        Name = v.RevenueOfficeName.Trim(),
                                                                        LgaID = v.LgaId,
                                                                        LgaName = v.LgaName
                                                                    });

                            //Retag record to ensure the revenue offices corresponding with their taxpayers or use the office, tax payer was registered with. More logically, this might not be important
                            withholdingReturns = withholdingReturns.Select(w => new WithholdingReturnDto
                            {
                                RevenueOfficeId = revenueOffices.ContainsKey(string.IsNullOrWhiteSpace(w.TaxAgentUtin) ? "~" : w.TaxAgentUtin) ? revenueOffices[string.IsNullOrWhiteSpace(w.TaxAgentUtin) ? "~" : w.TaxAgentUtin].Id : w.RevenueOfficeId,
                                RevenueOfficeName = revenueOffices.ContainsKey(string.IsNullOrWhiteSpace(w.TaxAgentUtin) ? "~" : w.TaxAgentUtin) ? revenueOffices[string.IsNullOrWhiteSpace(w.TaxAgentUtin) ? "~" : w.TaxAgentUtin].Name : w.RevenueOfficeName,

                                LgaId = revenueOffices.ContainsKey(string.IsNullOrWhiteSpace(w.TaxAgentUtin) ? "~" : w.TaxAgentUtin) ? revenueOffices[string.IsNullOrWhiteSpace(w.TaxAgentUtin) ? "~" : w.TaxAgentUtin].LgaID : w.LgaId,
                                LgaName = revenueOffices.ContainsKey(string.IsNullOrWhiteSpace(w.TaxAgentUtin) ? "~" : w.TaxAgentUtin) ? revenueOffices[string.IsNullOrWhiteSpace(w.TaxAgentUtin) ? "~" : w.TaxAgentUtin].LgaName : w.LgaName,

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

                            // This insert uses the main context, the one whose transaction was
                            // opened for this mode.
                            await _graphQLDbContext.Withholding.BulkInsertAsync(withholdingsSummary, null, ct);
                            await _graphQLDbContext.WithholdingCategory.BulkInsertAsync(withholdingCategories, null, ct);
                            // The lambdas in dateOfPayments capture the variable
                            // withholdingReturns, not its value, so its counts read the re-tagged
                            // list assigned just above. That list copies AmountPaidOn,
                            // TaxAgentUtin and WithholdingReturnId unchanged, so the counts match
                            // what the original list would give. The summaries and categories were
                            // already turned into lists before the re-tag and do not see it.
                            await _graphQLDbContext.Payment.BulkInsertAsync(dateOfPayments, null, ct);
                        }
                        // This is reached only when every insert has succeeded. break leaves the
                        // retry loop and returns the loaded rows.
                        await trans.CommitAsync();
                        break;
                    }
                    catch (SqlException sqlEx)
                    {
                        // With _retries at 3, failures one and two continue and the third is
                        // rethrown, so _retries is the total number of attempts. A value of 1 or
                        // less rethrows on the first failure.
                        ++trialTimes;
                        if (trialTimes < _retries)
                            continue;

                        // The SqlException is kept as the inner exception. An exception thrown
                        // inside a catch block is not caught by a sibling catch of the same try,
                        // so the general handler below never sees this throw.
                        throw new CommandException(sqlEx.Message, sqlEx);
                    }
                    catch (Exception ex)
                    {
                        // This catches everything that is not a SqlException, including a
                        // cancellation raised through ct and any error from the loaders or the
                        // lookups. Each such failure counts toward the same retry limit.
                        ++trialTimes;
                        if (trialTimes < _retries)
                            continue;

                        throw new CommandException(ex.Message, ex);
                    }
                }
            }
            // Reached only after a commit and break, because every failure path either continues
            // or throws. In main-database mode the list is the re-tagged copy with offices from
            // the taxpayer lookup; in cache mode it is the list as loaded.
            return withholdingReturns;
        }

        /// <summary>
        /// Loads every withholding return and left-joins it to taxpayers that have a revenue
        /// office. Returns with no matching taxpayer get the headquarters office ID and name, and
        /// their FullName is set to the headquarters name. refreshDB is ignored.
        /// </summary>
        public async Task<List<WithholdingReturnDto>> GetWithholdingsFromDatabase(bool refreshDB)
        {

            // Only the query is built here. Nothing is read until ToListAsync below, and the
            // anonymous projection limits the SELECT to the listed columns. Id is read whole, and
            // its returnID becomes WithholdingReturnId in the join below.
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

            // This runs synchronously and pulls the whole taxpayer list into memory. The join
            // below is done in memory, not in SQL.
            var taxpayer = _graphQLDbContext.Taxpayer.Where(tt => tt.RevenueOfficeId != null).Select(k => new
            {
                k.Id,
                k.RevenueOfficeId,
                k.RevenueOfficeName,
                FullName = k.TaxpayerName + " " + k.LastName + " " + k.MiddleName
            }).ToList();

            // The returns are fetched here, after the synchronous taxpayer read has finished, so
            // the two reads on this context never overlap.
            var withHoldings = await withHoldingsQuery.ToListAsync();

            // This is a left join done with join-into and DefaultIfEmpty. A return whose
            // TaxAgentUtin matches no taxpayer, a null value included, gets t as null and falls
            // back to headquarters. A return that matches two taxpayer entries appears once per
            // match. The dedup key in SaveWithholdingsToDBAsync leaves out the office fields, so
            // such repeats collapse into one row there.
            var finalResult = from a in withHoldings

                              join tempGroup in taxpayer
                              on a.TaxAgentUtin equals tempGroup.Id.Value into tempResult
                              from t in tempResult.DefaultIfEmpty()


                              select new WithholdingReturnDto
                              {
                                  // Office ID, office name and FullName are the only fields taken
                                  // from the taxpayer side. LgaId and LgaName are not set by this
                                  // projection.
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

                                  RevenueOfficeId = t != null ? t.RevenueOfficeId : headquarterRevenuneOfficeId,
                                  RevenueOfficeName = t != null ? t.RevenueOfficeName : headquaterName,
                                  FullName = t != null ? t.FullName : headquaterName,
                              };

            // The join is lazy, and this ToList is where it actually runs, in memory, over the two
            // lists loaded above.
            var results = finalResult.ToList();

            return results;
        }

        /// <summary>
        /// Reads the whole cache table without change tracking. When refreshDB is false and any row
        /// has no office name, offices are looked up first. The lookup runs on the list already
        /// loaded, so its changes reach the DTOs only if it edits those same objects.
        /// </summary>
        public async Task<List<WithholdingReturnDto>> GetWithholdingsFromDatabaseCache(bool refreshDB)
        {
            List<WithholdingReturnCache> query = new();

            // Because the rows are loaded without tracking, edits made to these objects later are
            // not picked up by a SaveChanges on this context unless the objects are attached
            // again.
            query = await _graphQLDbContextCache.WithholdingReturnCache.AsNoTracking().ToListAsync();
            if (!refreshDB)
            {
                // The test runs against the table, not against the list loaded above. A single row
                // with a null RevenueOfficeName is enough to start the lookup.
                var locationOfficeQuery_ = await _graphQLDbContextCache.WithholdingReturnCache
                    .Where(p => p.RevenueOfficeName == null).FirstOrDefaultAsync();

                if (locationOfficeQuery_ != null)
                {
                    await LookupInformationForCache(query);
                }
            }

            #region From cache

            // The mapping carries the stored office and LGA fields straight through, unlike the
            // main-database loader, which fills them from a taxpayer join. FullName is not set
            // here. If Id is a string that is not a number, Convert.ToInt64 throws, which stops
            // the whole load and, when called from SaveWithholdingsToDBAsync, counts as a failed
            // attempt.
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

            // The Select above only runs here. AsQueryable over a list stays in memory, so this
            // step sends no SQL.
            var datafromCache = datfromcache.AsEnumerable().ToList();

            return datafromCache;
        }


        /// <summary>
        /// Runs the summary report procedure. An empty RevenueOfficeId or AgencyCode, or the value
        /// 1, means all and is sent as 0 or "0". Office 2179 chooses case 2; otherwise agency "34"
        /// chooses case 3; anything else is case 1. Every parameter is sent as a string.
        /// </summary>
        public async Task<ServerResponse<WithholdingReturnSummaryToExcel>> GetWithholdingSummaryAsync(WTHFilter filter)
        {
            // Task.Run with an async lambda hands back the inner task's result, so awaiting it
            // yields the response. The body starts on a thread-pool thread.
            return await Task.Run(async () =>
            {
                var response = new ServerResponse<WithholdingReturnSummaryToExcel>();
                // A null filter returns a failed response without touching the database.
                if (filter != null)
                {
                    // These two lines and the two after them turn 0, "0" or null into 0 and "0",
                    // so the checks below see a single form for all.
                    filter.RevenueOfficeId = filter.RevenueOfficeId == 0 ? null : filter.RevenueOfficeId;
                    filter.AgencyCode = filter.AgencyCode == "0" ? null : filter.AgencyCode;

                    if (filter.RevenueOfficeId == null) filter.RevenueOfficeId = 0;
                    if (filter.AgencyCode == null) filter.AgencyCode = "0";

                    if (filter.RevenueOfficeId == 1) filter.RevenueOfficeId = 0;
                    if (filter.AgencyCode == "1") filter.AgencyCode = "0";
                    // The office is checked before the agency, so office 2179 together with agency
                    // "34" gives case 2, not 3. For example, office 0 with agency "34" gives case
                    // 3, and office 15 with agency "0" gives case 1.
                    int caseId = 1;
                    if (filter.RevenueOfficeId == 2179)
                    {
                        caseId = 2;
                    }
                    else if (filter.AgencyCode == "34")
                    {
                        caseId = 3;
                    }

                    // TaxYear is passed by position as the procedure's first argument and the rest
                    // by name. In T-SQL no positional argument may follow a named one, so @TaxYear
                    // has to stay first in this text.
                    string spWithholdingReportSummary = "exec sp_WithHolding_Report_Summary @TaxYear, " +
                    " @Case = @Case, @RevenueOfficeId = @RevenueOfficeId, @TCode = @TCode," +
                    " @FilterYear = @FilterYear," +
                    " @MonthFilterOption = @MonthFilterOption, " +
                    " @Month = @Month";
                    // When the office is 0, the agency code is sent in the @RevenueOfficeId slot.
                    // For example, office 0 with agency "34" sends "34" with TCode "1", office 15
                    // sends "15" with TCode "1", and office 0 with agency "0" sends "0" with TCode
                    // "0". TaxYear 0 gives FilterYear "1", and any other year gives "2". A null
                    // TaxMonth gives MonthFilterOption "1" and an empty Month string, because
                    // interpolating null yields "".
                    var parameters = new
                    {
                        TaxYear = $"{filter.TaxYear}",
                        Case = $"{caseId}",
                        RevenueOfficeId = filter.RevenueOfficeId == 0 ? filter.AgencyCode : $"{filter.RevenueOfficeId}",
                        TCode = (filter.RevenueOfficeId == 0) && (filter.AgencyCode == "0") ? "0" : "1",
                        FilterYear = filter.TaxYear == 0 ? "1" : "2",
                        MonthFilterOption = filter.TaxMonth == null ? "1" : "2",
                        Month = $"{filter.TaxMonth}"
                    };
                    using (SqlConnection conn = new SqlConnection(_connectionStr))
                    {
                        // This opens the shared connection, not conn. Dapper opens a closed
                        // connection for the length of the query, so conn still works.
                        await OpenConnectionAsync();
                        // The exec string runs as a text command, and Dapper binds the anonymous
                        // object's properties to the @ placeholders by name. ToList reads every
                        // row before the using block disposes conn.
                        IEnumerable<WithholdingReturnSummaryToExcel> withHoldingsSummaryResult = (await conn.QueryAsync<WithholdingReturnSummaryToExcel>(spWithholdingReportSummary, parameters)).AsEnumerable().ToList();
                        response.Response = withHoldingsSummaryResult;
                    }
                    // A list returned from a query is never null, so Success is true even when
                    // there are no rows.
                    if (response.Response != null)
                    {
                        response.Success = true;
                        response.Message = "Successful";
                        return response;
                    }
                    else
                    {
                        response.Success = false;
                        response.Message = "No Withholdings found";
                        return response;
                    }
                }
                else
                {
                    // Same response as the empty case, so a caller cannot tell a null filter apart
                    // from a query that returned nothing.
                    response.Success = false;
                    response.Message = "No Withholdings found";
                    return response;
                }
            });
        }
        /// <summary>
        /// This is the per-taxpayer version of the summary, sending TaxpayerUtin in place of
        /// TaxYear. Other than that, the normalization and case rules are the same as the overload
        /// above.
        /// </summary>
        public async Task<ServerResponse<WithholdingReturnSummaryToExcel>> GetWithholdingSummaryAsync(WTHIndividualFilter filter)
        {
            // Runs the same Task.Run wrapping as the overload above, with the same null-filter
            // response.
            return await Task.Run(async () =>
            {
                var response = new ServerResponse<WithholdingReturnSummaryToExcel>();
                if (filter != null)
                {
                    filter.RevenueOfficeId = filter.RevenueOfficeId == 0 ? null : filter.RevenueOfficeId;
                    filter.AgencyCode = filter.AgencyCode == "0" ? null : filter.AgencyCode;
                    
                    if (filter.RevenueOfficeId == null) filter.RevenueOfficeId = 0;
                    if (filter.AgencyCode == null) filter.AgencyCode = "0";

                    if (filter.RevenueOfficeId == 1) filter.RevenueOfficeId = 0;
                    if (filter.AgencyCode == "1") filter.AgencyCode = "0";
                    int caseId = 1;


                    // Same precedence as the other overload: office 2179 wins over agency "34".
                    if (filter.RevenueOfficeId == 2179)
                    {
                        caseId = 2;
                    }
                    else if (filter.AgencyCode == "34")
                    {
                        caseId = 3;
                    }

                    // The procedure is schema-qualified and every argument is named, so the order
                    // of the arguments in this text can change freely.
                    string spWithholdingReportSummary = "exec [dbo].[sp_WithHolding_Report_SummaryTaxPayer]" +
                    " @Case = @Case, @TaxpayerUtin = @TaxpayerUtin, @RevenueOfficeId = @RevenueOfficeId, @TCode = @TCode," +
                    " @FilterYear = @FilterYear," +
                    " @MonthFilterOption = @MonthFilterOption, " +
                    " @Month = @Month";
                    // TaxYear is not sent as its own parameter here, but it still sets FilterYear:
                    // 0 gives "1". A null TaxPayerUtin is sent as an empty string.
                    var parameters = new
                    {
                        Case = $"{caseId}",
                        TaxpayerUtin = $"{filter.TaxPayerUtin}",
                        RevenueOfficeId = filter.RevenueOfficeId == 0 ? filter.AgencyCode : $"{filter.RevenueOfficeId}",
                        TCode = (filter.RevenueOfficeId == 0) && (filter.AgencyCode == "0") ? "0" : "1",
                        FilterYear = filter.TaxYear == 0 ? "1" : "2",
                        MonthFilterOption = filter.TaxMonth == null ? "1" : "2",
                        Month = $"{filter.TaxMonth}"
                    };

                    using (SqlConnection conn = new SqlConnection(_connectionStr))
                    {
                        await OpenConnectionAsync();
                        // Dapper binds by name from the anonymous object and buffers all rows
                        // before conn is disposed.
                        IEnumerable<WithholdingReturnSummaryToExcel> withHoldingsSummaryResult = (await conn.QueryAsync<WithholdingReturnSummaryToExcel>(spWithholdingReportSummary, parameters)).AsEnumerable().ToList();
                        response.Response = withHoldingsSummaryResult;
                    }

                    // As in the other overload, a query result is never null, so an empty result
                    // still reports Success.
                    if (response.Response != null)
                    {
                        response.Success = true;
                        response.Message = "Successful";
                        return response;
                    }
                    else
                    {
                        response.Success = false;
                        response.Message = "No Withholdings found";
                        return response;
                    }
                }
                else
                {
                    response.Success = false;
                    response.Message = "No Withholdings found";
                    return response;
                }
            });



        }
        /// <summary>
        /// Runs the detail report procedure. Here an office or agency of 1 becomes null rather than
        /// 0, because the SQL text branches on whether values are present and not on 0. Office 2179
        /// gives case "2" and agency "34" gives case "3", and both of these clear the office and
        /// the agency. Unlike the summary methods, an empty result reports failure. The filter
        /// object is changed in place.
        /// </summary>
        public async Task<ServerResponse<WithholdingReturnDetailToExcel>> GetWithholdingDetailAsync(WTHFilter filter)
        {
            var response = new ServerResponse<WithholdingReturnDetailToExcel>();
            // A RevenueOfficeId of 0 is left as it is. It still counts as a value, so it takes the
            // @RevenueOfficeId form below and is sent as "0".
            if (filter.RevenueOfficeId == 1) filter.RevenueOfficeId = null;
            if (filter.AgencyCode == "1") filter.AgencyCode = null;
            string caseId = "1";
            // Clearing both fields after picking case 2 or 3 sends the SQL text down the @IsState
            // branch below.
            if (filter.RevenueOfficeId == 2179)
            {
                caseId = "2";
                filter.RevenueOfficeId = null;
                filter.AgencyCode = null;
            }
            else if (filter.AgencyCode == "34")
            {
                caseId = "3";
                filter.RevenueOfficeId = null;
                filter.AgencyCode = null;
            }

            // The named arguments depend on the filter. With an office, only @RevenueOfficeId is
            // added. With no office and a blank agency, @IsState, an empty @LgDetails and @Month
            // are added. Otherwise only @AgencyCode is added. For example, office null with agency
            // "5" gives case "1" with @AgencyCode. @TaxYear stays first because it is positional.
            string spWithholdingReportSummary = "exec sp_WithHolding_Report_Details @TaxYear" +
                ", @Case = @Case, " + (filter.RevenueOfficeId.HasValue ? "@RevenueOfficeId = @RevenueOfficeId" :
                (string.IsNullOrWhiteSpace(filter.AgencyCode) ? "@IsState = @IsState, @LgDetails = '', @Month = @Month" : "@AgencyCode = @AgencyCode"));
            // TaxYear and AgencyCode keep their own types, while the other values are sent as
            // strings. A null RevenueOfficeId, IsState or TaxMonth becomes an empty string.
            var parameters = new
            {
                filter.TaxYear,
                Case = caseId,
                RevenueOfficeId = $"{filter.RevenueOfficeId}",
                IsState = $"{filter.IsState}",
                Month = $"{filter.TaxMonth}",
                filter.AgencyCode
            };
            using (SqlConnection conn = new SqlConnection(_connectionStr))
            {
                await OpenConnectionAsync();
                // ToList reads every row before conn is disposed at the end of the using block.
                IEnumerable<WithholdingReturnDetailToExcel> withHoldingsDetailResult = (await conn.QueryAsync<WithholdingReturnDetailToExcel>(spWithholdingReportSummary, parameters)).AsEnumerable().ToList();
                response.Response = withHoldingsDetailResult;
            }
           

            // Zero rows count as failure here, unlike the summary methods.
            if (response.Response != null && response.Response.Count() != 0)
            {
                response.Success = true;
                response.Message = "Successful";

            }
            else
            {
                response.Success = false;
                response.Message = "No Withholdings found";
            }
            return response;

        }

        /// <summary>
        /// Runs the per-taxpayer detail procedure. Only agency "34" is special here: it gives case
        /// "3" and clears the agency. Office 2179 does not change the case in this overload. Values
        /// of 1 are cleared to null as in the other detail overload, and the filter object is
        /// changed in place.
        /// </summary>
        public async Task<ServerResponse<WithholdingReturnDetailToExcel>> GetWithholdingDetailAsync(WTHIndividualFilter filter)
        {
            var response = new ServerResponse<WithholdingReturnDetailToExcel>();
            if (filter.RevenueOfficeId == 1) filter.RevenueOfficeId = null;
            if (filter.AgencyCode == "1") filter.AgencyCode = null;
            string caseId = "1";
            if (filter.AgencyCode == "34")
            {
                caseId = "3";
                filter.RevenueOfficeId = null;
                filter.AgencyCode = null;
            }
            // The SQL form is chosen by AgencyCode alone. When the agency is blank, which includes
            // after "1" or "34" is cleared, the text passes a literal IsState of 1, an empty
            // LgDetails and @TaxpayerUtin. Otherwise it passes only @AgencyCode, so TaxpayerUtin
            // is not an argument in that form.
            string spWithholdingReportSummary = "exec [dbo].[sp_WithHolding_Report_DetailsTaxPayer] @TaxYear" +
                ", @Case = @Case," + (string.IsNullOrWhiteSpace(filter.AgencyCode)
                ? "@IsState = 1, @LgDetails = '', @TaxpayerUtin = @TaxpayerUtin" : "@AgencyCode = @AgencyCode");
            // TaxYear keeps its own type and is passed by position first. A null TaxPayerUtin is
            // sent as an empty string.
            var parameters = new
            {
                filter.TaxYear,
                Case = caseId,
                TaxpayerUtin = $"{filter.TaxPayerUtin}",
                filter.AgencyCode
            };

            using (SqlConnection conn = new SqlConnection(_connectionStr))
            {
                await OpenConnectionAsync();
                // All rows are buffered before conn is disposed.
                IEnumerable<WithholdingReturnDetailToExcel> withHoldingsSummaryResult = (await conn.QueryAsync<WithholdingReturnDetailToExcel>(spWithholdingReportSummary, parameters)).AsEnumerable().ToList();

                response.Response = withHoldingsSummaryResult;
            }


            // Empty results report failure, matching the other detail overload.
            if (response.Response != null && response.Response.Count() != 0)
            {
                response.Success = true;
                response.Message = "Successful";
                return response;
            }
            else
            {
                response.Success = false;
                response.Message = "No Withholdings found";
                return response;
            }
        }
    }
}
