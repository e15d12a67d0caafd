/*
 * Builds and maintains an archive of taxpayer registration records, and reports registration and
 * activity trends from the archived view. TINs come from the registration view, the external API
 * or the pending-TIN repository. The public entry points sort them, cut them into batches and
 * split each batch by payer type. The private fetchers then call the external API for each TIN,
 * map every result through MapWholeStackDataResult into one shared list, and hand that list to
 * SyncArchivedDataAsync, which inserts or updates by UTIN and saves once. The trend methods only
 * read the archive view and fill in per-month or per-year counts in memory.
 */
using Microsoft.EntityFrameworkCore;
using MIS.Application.DTOs;
using MIS.Application.Emails;
using MIS.Application.PayerRegistration;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.RateLimiting;
using System.Threading.Tasks;
using TaxPayerArchivePrf = MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.TaxpayerPayerRegArchive;
using PayerRegTypePrf = MIS.Domain.PayerRegistration.PayerType.PayerRegType;
using TinOutBoundPrf = MIS.Domain.PayerRegistration.JTBUtinOutbound.JTBUtinOutbound;

namespace MIS.Infrastructure.Services
{
    
    public partial class PayerService : IPayerService
    {
        #region SyncArchivedData
        /// <summary>
        /// Upserts each archive entity by its UTIN key and commits every change in one save at the
        /// end, so nothing is persisted if the loop or the save throws.
        /// </summary>
        public async Task SyncArchivedDataAsync(IEnumerable<TaxPayerArchivePrf> newData)
        {
            foreach (var entity in newData)
            {
                // The existence check is a separate no-tracking database query for each entity, so
                // it sees only rows already saved and not entities added earlier in this same
                // loop.
                var exists = await _taxpayerPayerRegArchive.AsNoTracking()
                                 .AnyAsync(e => e.Id == entity.Id);

                if (exists)
                {
                    // EF Core throws when a second instance with an already tracked key is
                    // attached. When the context already tracks this key, the tracked instance is
                    // marked modified as it stands and the incoming entity is not attached.
                    var tracked = _taxpayerPayerRegArchive.Local
                          .FirstOrDefault(e => e.Id == entity.Id);

                    if (tracked != null)
                        _taxpayerPayerRegArchive.Update(tracked);
                    else
                        _taxpayerPayerRegArchive.Update(entity);
                }
                else
                    await _taxpayerPayerRegArchive.AddAsync(entity);
            }

            // Adds and updates made above stay pending in the context until this single call.
            await _unitOfWork.SaveChangesAsync();
        }
        #endregion
        #region FinalizePayer
        /// <summary>
        /// Re-fetches every TIN in the registration view through the incomplete-payer endpoints
        /// (onArchiveData false) and upserts the results. The method returns true when it
        /// completes; failures on single TINs are logged by the fetchers rather than thrown.
        /// </summary>
        public async Task<bool> FinalizePayerAsync()
        {
            List<string> tins = await _taxpayerPayerRegView.AsNoTracking()
                 .Select(p => p.TIN)
                 .ToListAsync();

            int totalProcessed = 0;
            // Produces about three batches. For example, 10 TINs give a pageSize of 3 and batches
            // of 3, 3, 3 and 1. With fewer than 3 TINs the size becomes 1.
            int pageSize = Math.Max(1, tins.Count / 3);
            // Membership in this set alone decides the payer type of a TIN; every TIN not returned
            // by the non-personal call is treated as personal.
            var nonPersonalSet = new HashSet<string>(await _externalApi.GetNonTaxAgentTinsAsync("NonPersonal"));

            var newData = new List<TaxPayerArchivePrf>();
            var counter = 0;

            // TINs sharing their first ten characters end up next to each other, with groups in
            // ascending prefix order and each group sorted. A null TIN, or one shorter than ten
            // characters, makes this step throw before any fetch runs.
            tins = tins
            .GroupBy(tin => tin.Substring(0, 10))
            .OrderBy(g => g.Key)
            .SelectMany(g => g.OrderBy(x => x))
            .ToList();


            while (totalProcessed < tins.Count)
            {
                var batch = tins.Skip(totalProcessed).Take(pageSize).ToList();



                totalProcessed += batch.Count;
                // Each batch is split by payer type, as in FetchPendingArchiveDataAsync.
                var personalBatch = batch.Where(t => !nonPersonalSet.Contains(t)).ToList();
                var nonPersonalBatch = batch.Where(t => nonPersonalSet.Contains(t)).ToList();
                if (personalBatch.Count > 0)
                    await FetchPersonalTinAsync(personalBatch, newData, false);
                if (nonPersonalBatch.Count > 0)
                    await FetchNonPersonalTinAsync(nonPersonalBatch, newData, false);
                counter++;
            }
            // All batches accumulate into one list, so the database sees nothing until every batch
            // has been fetched.
            await SyncArchivedDataAsync(newData);


            return true;
        }
        #endregion


        #region FetchArchiveData
        /// <summary>
        /// Pages through both payer types from the external API for the fixed range 2022-01-01 to
        /// 2022-12-31 in pages of 2000. Each page is fetched, batched in groups of 100 and saved
        /// before the next page is requested.
        /// </summary>
        public async Task<bool> FetchArchiveDataAsync()
        {
            var startDate = "2022-01-01"; //2022
            var endDate = "2022-12-31";
            

            int page = 1;
            const int pageSize = 2000;
            bool hasMore = true;

            while (hasMore)
            {
                var nonPersonalTins = await _externalApi.GetTaxpayerTinAsync(startDate, endDate, "NonPersonal", page, pageSize);
                var personalTins = await _externalApi.GetTaxpayerTinAsync(startDate, endDate, "Personal", page, pageSize);

                // Paging continues while either type returned a full page. For example, 2000
                // non-personal and 350 personal TINs on page 1 lead to page 2 being requested for
                // both types.
                hasMore = (nonPersonalTins.Count == pageSize || personalTins.Count == pageSize);
                page++;


                List<string> tins = new List<string>();

                tins.AddRange(nonPersonalTins);
                tins.AddRange(personalTins);


                // Throws when a page brings no TINs of either type. Pages already synced before
                // that stay saved.
                if (tins.Count <= 0)
                    throw new Exception("No tax payer tin found");


                int totalProcessed = 0;
                // Separate from the paging size above; it only controls how many TINs go to the
                // fetchers at a time.
                int pageSize2 = 100;
                // A TIN returned by both calls is in this set, so it goes only to the non-personal
                // fetcher, once for each time it appears in the list.
                var nonPersonalSet = new HashSet<string>(nonPersonalTins);

                var newData = new List<TaxPayerArchivePrf>();
                var counter = 0;

                tins = tins
                .GroupBy(tin => tin.Substring(0, 10))
                .OrderBy(g => g.Key)
                .SelectMany(g => g.OrderBy(x => x))
                .ToList();

                while (totalProcessed < tins.Count)
                {
                    var batch = tins.Skip(totalProcessed).Take(pageSize2).ToList();



                    totalProcessed += batch.Count;


                    // Each batch is split by payer type: TINs from the non-personal list go to the
                    // non-personal lookup and the rest to the personal one.
                    var personalBatch = batch.Where(t => !nonPersonalSet.Contains(t)).ToList();
                    var nonPersonalBatch = batch.Where(t => nonPersonalSet.Contains(t)).ToList();
                    if (personalBatch.Count > 0)
                        await FetchPersonalTinAsync(personalBatch, newData);
                    if (nonPersonalBatch.Count > 0)
                        await FetchNonPersonalTinAsync(nonPersonalBatch, newData);
                    counter++;
                }
                // Each page is saved on its own, so newData is rebuilt empty for every page.
                await SyncArchivedDataAsync(newData);
            }
            return true;
            
        }
        #endregion

        /// <summary>
        /// Returns the personal TINs followed by the non-personal ones. A TIN present in both lists
        /// appears twice.
        /// </summary>
        public async Task<List<string>> GetNonTaxAgentTinsAsync()
        {
            List<string> data = new List<string>();
            data.AddRange(await _externalApi.GetNonTaxAgentTinsAsync("Personal"));
            data.AddRange(await _externalApi.GetNonTaxAgentTinsAsync("NonPersonal"));

            return data;
        }
        /// <summary>
        /// Fetches tax-agent data for the given TINs after de-duplicating them through a set.
        /// Batches are sent to the personal or the non-personal tax-agent fetcher by position only,
        /// not by looking up each TIN's payer type.
        /// </summary>
        public async Task<bool> FetchPendingArchiveDataConsolidatedAsync(List<string> taxAgent3Tins)
        {
            HashSet<string> taxAgentUtins = new HashSet<string>();
            taxAgentUtins.UnionWith(taxAgent3Tins);

            int totalProcessed = 0;
            // Half the distinct count, at least 1. For example, 5 TINs give a size of 2 and
            // batches of 2, 2 and 1. The first two batches go to the personal fetcher and the
            // third to the non-personal one. An even count such as 4 gives two batches, both
            // personal.
            int pageSize = Math.Max(1, taxAgentUtins.Count / 2);

            var newData = new List<TaxPayerArchivePrf>();
            var counter = 0;


            while (totalProcessed < taxAgentUtins.Count)
            {
                // Skip and Take follow the HashSet's enumeration order, which is not the order of
                // the input list.
                var batch = taxAgentUtins.Skip(totalProcessed).Take(pageSize).ToList();



                totalProcessed += batch.Count;
                if (counter < 2)
                    await FetchPersonalTaxAgent(batch, newData);
                else
                    await FetchNonPersonalTaxAgent(batch, newData);
                counter++;
            }
            await SyncArchivedDataAsync(newData);

            return true;
        }
        #region FetchPendingArchiveData
        /// <summary>
        /// Finds non-tax-agent TINs that are not yet in the pending-TIN repository, fetches their
        /// archive data and upserts it.
        /// </summary>
        public async Task<bool> FetchPendingArchiveDataAsync()
        {
            // Loads every pending TIN into memory. Except then compares the API lists against it.
            var pendingTinSet = await _pendingTinRepository.TrackedGetIQueryable(null)
            .Select(p => p.Tin)
            .ToListAsync();

            var personalTins = await _externalApi.GetNonTaxAgentTinsAsync("Personal");
            var nonPersonalTins = await _externalApi.GetNonTaxAgentTinsAsync("NonPersonal");

            var missingPersonalTins = personalTins.Except(pendingTinSet).ToList();
            var missingNonPersonalTins = nonPersonalTins.Except(pendingTinSet).ToList();

            // A TIN missing from both API lists appears twice here, and both copies go to the
            // non-personal fetcher because the set below contains it.
            var newTins = missingPersonalTins.Concat(missingNonPersonalTins).ToList();


            int totalProcessed = 0;
            // Except also removes duplicates within each list. pageSize is half the new TINs, at
            // least 1; each batch is split by payer type between the personal and non-personal
            // lookups.
            int pageSize = Math.Max(1, newTins.Count / 2);
            var nonPersonalSet = new HashSet<string>(missingNonPersonalTins);

            var newData = new List<TaxPayerArchivePrf>();
            var counter = 0;


            while (totalProcessed < newTins.Count)
            {
                var batch = newTins.Skip(totalProcessed).Take(pageSize).ToList();



                totalProcessed += batch.Count;
                var personalBatch = batch.Where(t => !nonPersonalSet.Contains(t)).ToList();
                var nonPersonalBatch = batch.Where(t => nonPersonalSet.Contains(t)).ToList();
                if (personalBatch.Count > 0)
                    await FetchPersonalTinAsync(personalBatch, newData);
                if (nonPersonalBatch.Count > 0)
                    await FetchNonPersonalTinAsync(nonPersonalBatch, newData);
                counter++;
            }
            await SyncArchivedDataAsync(newData);

            return true;
        }
        #endregion
    

        #region GetRegistrationTrendAsync
        /// <summary>
        /// Counts distinct UTINs created in each month of the given year. Grouping by month and
        /// UTIN makes each group one payer-month. For example, a UTIN with three records in March
        /// adds 1 to March.
        /// </summary>
        public async Task<List<PayerRegistrationTrendData>> GetRegistrationTrendAsync(int year)
        {
            var startDate = new DateTime(year, 1, 1); // January 1 of the year
            var endDate = new DateTime(year, 12, 31); // December 31 of the year

            // The end bound is midnight on December 31, so any record timestamped later that day
            // is left out.
            var taxpayerData = await _taxpayerPayerRegViewArchives.AsNoTracking()
            .Where(record => record.DateCreated >= startDate && record.DateCreated <= endDate)
            .GroupBy(record => new { record.DateCreated.Month, record.UTIN }, record => new TaxPayerArchiveResult
            {
                Month = record.DateCreated.Month,
                UTIN = record.UTIN,
            })
            .ToListAsync();

            // All twelve months are always returned; a month with no groups gets a count of 0. The
            // label uses the current culture's abbreviated month name followed by the year.
            return Enumerable.Range(1, 12)
            .Select(month => new PayerRegistrationTrendData
            {
                RegistrationMonth = $"{DateTimeFormatInfo.CurrentInfo.GetAbbreviatedMonthName(month)} {year}",
                Count = taxpayerData
                        .Where(g => g.Key.Month == month)
                        .Count()
            }).ToList();
        }
        #endregion

        /// <summary>
        /// Counts records, not distinct UTINs, per year and month across whole calendar years.
        /// </summary>
        public async Task<List<PayerRegistrationTrendData>> GetYearlyRegistrationTrendAsync(DateTime dateFrom, DateTime dateTo)
        {
            // Widens the inputs to full years. For example, 15 March 2021 to 2 February 2023
            // becomes 1 January 2021 to 31 December 2023 at midnight.
            dateFrom = new DateTime(dateFrom.Year, 1, 1);
            dateTo  = new DateTime(dateTo.Year, 12, 31);

            var taxpayerData = await _taxpayerPayerRegViewArchives.AsNoTracking()
                .Where(record => record.DateCreated >= dateFrom && record.DateCreated <= dateTo)
                .GroupBy(record => new { record.DateCreated.Year, Month = record.DateCreated.Month })
                .Select(group => new
                {
                    group.Key.Year,
                    group.Key.Month,
                    Count = group.Count()
                })
                .ToListAsync();

            // Only year-month pairs that have records are returned, in ascending order; months
            // without data are absent rather than zero.
            return taxpayerData
                .OrderBy(group => group.Year)
                .ThenBy(group => group.Month)
                .Select(group => (Year: group.Year, Month: group.Month))
                .Select(month => new PayerRegistrationTrendData
                {
                    RegistrationMonth = $"{DateTimeFormatInfo.CurrentInfo.GetAbbreviatedMonthName(month.Month)} {month.Year}",
                    Count = taxpayerData
                            .Where(g => g.Year == month.Year && g.Month == month.Month)
                            .FirstOrDefault()?.Count ?? 0
                }).ToList();
        }



        #region GetActivePayerTrendAsync
        /// <summary>
        /// Counts distinct UTINs per creation year and lists every year present in the archive
        /// view, newest first.
        /// </summary>
        public async Task<List<YearlyTrendData>> GetActivePayerTrendFromYearAsync()
        {
            // The inner grouping collapses each UTIN to one row per year, so the outer count is
            // the number of distinct payers created in that year.
            var taxpayerData = await _taxpayerPayerRegViewArchives.AsNoTracking()
            .GroupBy(a => new { a.DateCreated.Year, a.UTIN })
            .Select(group => new
            {
                group.Key.Year
            })
            .GroupBy(record => new { record.Year })

            .Select(g => new 
            {
                g.Key.Year,
                Count = g.Count()
            })
            .OrderBy(x => x.Year)
            .ToListAsync();


            // A second query supplies the year list. Its descending order sets the order of the
            // result, and a year with no match in the counts gets 0.
            var years = await _taxpayerPayerRegViewArchives.AsNoTracking()
                .Select(record => record.DateCreated.Year)
            .OrderByDescending(x => x)
            .Distinct()
            .ToListAsync();

            // Output order follows the years list, newest first.
            return years
           .Select(year => new YearlyTrendData
            {
                YearName = year.ToString(),
                Count = taxpayerData
                        .Where(g => g.Year == year)
                        .FirstOrDefault()?.Count ?? 0
            }).ToList();
        }


        /// <summary>
        /// Returns a running total of distinct UTINs per creation year, in ascending year order.
        /// Each year's value counts payers created in that year or any earlier one.
        /// </summary>
        public async Task<List<YearlyTrendData>> GetActivePayerTrendAsync()
        {
            // One row per year holding the number of distinct UTINs created in it, using the same
            // two-step grouping as the method above.
            var activePayerDataByYear = await _taxpayerPayerRegViewArchives.AsNoTracking()
            .GroupBy(a => new { a.DateCreated.Year, a.UTIN })
            .Select(group => new
            {
                group.Key.Year
            })
            .GroupBy(record => new {record.Year})

            .Select(g => new
            {
                g.Key.Year,
                Count = g.Count()
            })
            .OrderBy(x => x.Year)
            .ToListAsync();

            var activePayerTrendData = activePayerDataByYear
           .Select(group => new YearlyTrendData
            {
                YearName = new DateTime(group.Year, 1, 1)
                        .Year
                        .ToString(),
                Count = (int)group.Count
            })
           .ToList();

            // The grand total across all years; the ordering does not change the sum.
            var totalActivePayerByYear = activePayerTrendData
                .OrderBy(a => a.YearName)
                 .Sum(x => x.Count);

            var years = await _taxpayerPayerRegViewArchives.AsNoTracking()
            .Select(r => r.DateCreated.Year)
            .Distinct()
            .OrderBy(x => x)
            .ToListAsync();

            int totalCumlativeCount = totalActivePayerByYear;

            // Each year's value is the grand total minus the counts of all later years. For
            // example, with counts 2020 = 5, 2021 = 3 and 2022 = 4, the total is 12. This gives
            // 2020 = 12 − 7 = 5, 2021 = 12 − 4 = 8 and 2022 = 12.
            var data = years
                .Select(yearItem => new YearlyTrendData
                {
                    YearName = yearItem.ToString(),
                    Count = totalCumlativeCount - activePayerTrendData
                        .Where(x => Convert.ToInt16(x.YearName) > yearItem)
                        .Sum(x => x.Count)
                })

            .ToList();

            return data;
        }
        #endregion


        #region private methods
        /// <summary>
        /// Loads personal taxpayer records for the TINs, then makes one tax-agent whole-stack call
        /// per record, one at a time, appending each mapped result to data. Any exception ends the
        /// whole method, unlike the TIN fetchers below.
        /// </summary>
        private async Task FetchPersonalTaxAgent(IEnumerable<string> taxPayerTins, List<TaxPayerArchivePrf> data)
        {
            var taxPayerData = await _externalApi.GetTaxpayerDataAsync(taxPayerTins);
            
            // Throttling is done with fixed pauses: 20 seconds after every 100 records and another
            // 40 seconds after every 1000. For example, 1000 records wait 10 × 20 + 40 = 240
            // seconds in total, on top of the API calls.
            foreach (var batch in taxPayerData.Chunk(1000))
            {
                foreach (var chunk in batch.Chunk(100))
                {
                    foreach (var item in chunk)
                    {
                        var (TaxRecordKeys, OutboundTins) = await _externalApi.GetWholestackData_TaxAgentAsync(item.TaxpayerID, item.TIN);

                        var obj = MapWholeStackDataResult(item, TaxRecordKeys, OutboundTins);

                        data.Add(obj);
                    }

                    await Task.Delay(20000);
                }
                await Task.Delay(40000);
            }

            
        }

        /// <summary>
        /// Non-personal counterpart of FetchPersonalTaxAgent, using the non-personal data and
        /// whole-stack calls with the same chunking and pauses.
        /// </summary>
        private async Task FetchNonPersonalTaxAgent(IEnumerable<string> taxPayerTins, List<TaxPayerArchivePrf> data)
        {
            var taxPayerData = await _externalApi.GetNonPersonalTaxpayerDataAsync(taxPayerTins);
            

            foreach (var batch in taxPayerData.Chunk(1000))
            {
                foreach (var chunk in batch.Chunk(100))
                {
                    foreach (var item in chunk)
                    {
                        var (TaxRecordKeys, OutboundTins) = await _externalApi.GetWholestackDataforNonPersonal_TaxAgentAsync(item.TaxpayerID, item.TIN);

                        var obj = MapWholeStackDataResult(item, TaxRecordKeys, OutboundTins);

                        data.Add(obj);
                    }

                    await Task.Delay(20000);
                }
                await Task.Delay(40000);
            }
        }

        /// <summary>
        /// Loads personal taxpayer records for the TINs and calls a whole-stack endpoint for each,
        /// throttled to 100 calls per 45-second window. A failing record is logged and skipped, and
        /// records created before 2016 are dropped. The limiter is created for each call, so the
        /// limit does not carry over between batches or calls.
        /// </summary>
        private async Task FetchPersonalTinAsync(IEnumerable<string> taxPayerTins, List<TaxPayerArchivePrf> data, bool onArchiveData = true)
        {
            var taxPayerData = await _externalApi.GetTaxpayerDataAsync(taxPayerTins);

           
            System.Threading.RateLimiting.FixedWindowRateLimiter _limiter;
            // With automatic replenishment off, permits return only when TryReplenish is called
            // after the 45-second window has elapsed.
            _limiter = new FixedWindowRateLimiter(new FixedWindowRateLimiterOptions
            {
                PermitLimit = 100,
                Window = TimeSpan.FromSeconds(45),
                QueueLimit = 1,
                AutoReplenishment = false, // disable automatic replenishment
                QueueProcessingOrder = QueueProcessingOrder.OldestFirst
            });



            int counter = 0;
            // The nested chunking only groups the iteration; no pause happens between chunks here.
            foreach (var batch in taxPayerData.Chunk(2000))
            {
                foreach (var chunk in batch.Chunk(100))
                {
                    foreach (var item in chunk)
                    {
                        try
                        {
                            (TaxRecordKey TaxRecordKeys, TinOutBoundPrf OutboundTins) datesTask;



                            // For the first 90 items after a reset, a refill is attempted before
                            // every acquire. After that, a refill is attempted only once the 100
                            // permits run out.
                            if (counter < 90)
                                _limiter.TryReplenish();
                            counter++;
                            
                            // Retries until a permit is granted, which happens once the window has
                            // passed and TryReplenish refills the permits. The counter is reset
                            // each time a refill is needed.
                            while (!(_limiter.AttemptAcquire(1) is { IsAcquired: true }))
                                {
                                _limiter.TryReplenish();
                                counter = 0;
                            }


                                // The default true uses the archive endpoint; FinalizePayerAsync
                                // passes false to use the incomplete-payer endpoint.
                                if(onArchiveData)
                                    datesTask = await _externalApi.GetWholestackData_PayerAsync(item.TaxpayerID, item.TIN);
                                else
                                    datesTask = await _externalApi.GetWholestackData_IncompletePayerAsync(item.TaxpayerID, item.TIN);

                                var obj = MapWholeStackDataResult(item, datesTask.TaxRecordKeys, datesTask.OutboundTins);
                                // Skipped records still used a permit and an API call.
                                if (obj.DateCreated.Year < 2016)
                                    continue;

                                data.Add(obj);
                        }
                        catch (Exception ex)
                        {
                            // The error is written only to the console; the item is dropped and
                            // the loop goes on with the next record.
                            Console.WriteLine($"Error processing {item.TaxpayerID}: {ex.Message}");
                        }
                    }
                }
            }
            Console.WriteLine($"This was success");
        }
        /// <summary>
        /// Non-personal counterpart of FetchPersonalTinAsync, with the same limiter settings,
        /// refill logic, pre-2016 filter and per-item error handling.
        /// </summary>
        private async Task FetchNonPersonalTinAsync(IEnumerable<string> taxPayerTins, List<TaxPayerArchivePrf> data, bool onArchiveData = true)
        {
            var taxPayerData = await _externalApi.GetNonPersonalTaxpayerDataAsync(taxPayerTins);


            System.Threading.RateLimiting.FixedWindowRateLimiter _limiter;
            _limiter = new FixedWindowRateLimiter(new FixedWindowRateLimiterOptions
            {
                PermitLimit = 100,
                Window = TimeSpan.FromSeconds(45),
                QueueLimit = 1,
                AutoReplenishment = false, // disable automatic replenishment
                QueueProcessingOrder = QueueProcessingOrder.OldestFirst
            });

            int counter = 0;
            foreach (var batch in taxPayerData.Chunk(2000))
            {
                foreach (var chunk in batch.Chunk(100))
                {
                    foreach (var item in chunk)
                    {
                        try
                        {
                            (TaxRecordKey TaxRecordKeys, TinOutBoundPrf OutboundTins) datesTask1;
                            if (counter < 90)
                                _limiter.TryReplenish();
                            counter++;

                            while (!(_limiter.AttemptAcquire(1) is { IsAcquired: true }))
                            {
                                _limiter.TryReplenish();
                                counter = 0;
                            }

                            // The flag picks the archive or the incomplete-payer non-personal
                            // endpoint, as in the personal fetcher.
                            if (onArchiveData)
                                datesTask1 = await _externalApi.GetWholestackDataforNonPersonal_PayerAsync(item.TaxpayerID, item.TIN);
                            else
                                datesTask1 = await _externalApi.GetWholestackDataforNonPersonal_IncompletePayerAsync(item.TaxpayerID, item.TIN);

                            var obj = MapWholeStackDataResult(item, datesTask1.TaxRecordKeys, datesTask1.OutboundTins);
                            if (obj.DateCreated.Year < 2016)
                                continue;

                            data.Add(obj);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine($"Error processing {item.TaxpayerID}: {ex.Message}");
                        }
                    }
                }
            }
        }




        /// <summary>
        /// Copies the registration fields from the payer record, takes the dates and IDs from the
        /// optional tax record and outbound record, and stamps fixed comment and period strings.
        /// </summary>
        private TaxPayerArchivePrf MapWholeStackDataResult(PayerRegTypePrf e, TaxRecordKey TaxRecordKeys, TinOutBoundPrf OutboundTins)
        {
            // A missing outbound or tax record sets LatestPayment or LatestTaxFilling to the
            // current UTC time, TaxRecordId to 0 and OutboundTinId to its default. IsAudited is
            // true only when TaxRecordAudited is the character '1'; a missing record counts as
            // '0'.
            return new TaxPayerArchivePrf
              {
                  Id = new MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.UTIN(e.UTIN),
                  Address = e.Address,
                  PayerType = e.PayerType,
                  CACNumber = e.CACNumber,
                  DateCreated = e.DateCreated,
                  Email = e.Email,
                  IsActive = e.IsActive,
                  JTBTin = e.JTBTin,
                  LgaId = e.LgaId,
                  LgaName = e.LgaName,
                  MerchantCode = e.MerchantCode,
                  PayerName = e.PayerName,
                  RegTypeCode = e.RegTypeCode,
                  RevenueOfficeId = e.RevenueOfficeId,
                  RevenueOfficeName = e.RevenueOfficeName,
                  StaffNumber = e.StaffNumber,
                  TaxAgentReferenceNumber = e.TaxAgentReferenceNumber,
                  TelephoneNumber = e.TelephoneNumber,
                  LatestPayment = OutboundTins?.CreatedDate ?? DateTime.UtcNow,
                  LatestTaxFilling = TaxRecordKeys?.TaxRecordDate ?? DateTime.UtcNow,
                  LatestUpdate = e.DateCreated,
                  IsAudited = (TaxRecordKeys?.TaxRecordAudited ?? '0') == '1' ? true : false,
                  Comment = "Active taxpayer in 2025",
                  TaxRecordId = TaxRecordKeys?.TaxRecordId ?? 0,
                  OutboundTinId = OutboundTins?.JTBUtinOutboundId ?? default,
                  ActiveTaxPayerPeriod = "2022",
                  ReceiptPeriod = "2025"
              };
        }


        /// <summary>
        /// Sets retry counts on non-personal rows already marked Reached: 2 where Label is 'none',
        /// 3 where InvalidTin is 1.
        /// </summary>
        private async Task SyncFinalizeArchivedDataAsync_Failure()
        {
            var query = $@"
                        UPDATE tpe
                        SET
                          NonPersonalRetryCount = 2
                        from  TaxpayerPayerRegViews tpe where PayerType='NonPersonal' and Reached=1 and Label='none'";

            var query2 = $@"
                        UPDATE tpe
                        SET
                          NonPersonalRetryCount = 3
                        from  TaxpayerPayerRegViews tpe where PayerType='NonPersonal' and Reached=1 and InvalidTin=1";



            // The statements run in this order, so a row matching both conditions ends with a
            // count of 3.
            await _taxpayerPayerRegView.ExecuteSqlRawAsync(query);
            await _taxpayerPayerRegView.ExecuteSqlRawAsync(query2);
        }

        /// <summary>
        /// Sets each registration-view row's DateCreated to the earliest DocumentDate found for its
        /// UTIN, marks the row Reached and stamps FirstFetchedDate with the server time.
        /// </summary>
        private async Task SyncFinalizeArchivedDataAsync()
        {
            // The derived table groups by UTIN together with the other registration columns. A
            // UTIN whose rows differ in any of those columns yields several derived rows, each
            // with its own earliest DocumentDate.
            var query = $@"
                        UPDATE tpe
                        SET 
                             tpe.DateCreated = ptx1.DateCreated,
                             tpe.Reached = 1,
                             tpe.FirstFetchedDate = GETDATE()
                            from  TaxpayerPayerRegViews tpe INNER JOIN (
                             SELECT DISTINCT
                                UTIN,
                                JTBTin,
                                TaxAgentReferenceNumber,
                                PayerType,
                                TelephoneNumber,
                                CACNumber,
                                Email,
                                IsActive,
                                Address,
                                RegTypeCode,
                                RevenueOfficeId,
                                RevenueOfficeName,
                                StaffNumber,
                                LgaId,
                                LgaName,
                                PayerName,
                                MerchantCode,
                                MIN(DocumentDate) AS DateCreated
                                FROM dbo.taxpayerpayerregview AS tpe WITH (NOLOCK)
                                GROUP BY 
                                TelephoneNumber,
                                CACNumber,
                                Email,
                                IsActive,
                                Address,
                                RegTypeCode,
                                RevenueOfficeId,
                                RevenueOfficeName,
                                LgaId,
                                LgaName,
                                JTBTin,
                                TaxAgentReferenceNumber,
                                PayerType,
                                StaffNumber,
                                PayerName,
                                MerchantCode,
                                UTIN
                                ) ptx1 ON tpe.UTIN=ptx1.UTIN";

            await _taxpayerPayerRegView.ExecuteSqlRawAsync(query);
        }

    }


    #endregion

}
