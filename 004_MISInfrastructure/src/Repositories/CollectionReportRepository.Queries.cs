/*
 * Answers collection report queries and stages collection report changes for the repository.
 * CollectionReportsLocal builds a composable filtered query over _collectionReportCaches, projects
 * each row to CollectionReportDto and then applies the caller's selector. The dashboard methods
 * turn their arguments into a CollectionFilter and a TaxPayerArchiveFilter and aggregate or list
 * that query. GetCollectionReportsIQueriableAsync instead reads a whole projected list through the
 * cache service under "_Collections_" and filters it in memory. CacheCollectionReportsAsync writes
 * a separate projection of _activeCollectionReports under cacheGKey, and the add, update and
 * delete methods only mark entities on _collectionReports without calling a save.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.Extensions.Options;
using MIS.Application.Abstractions.Caching;
using MIS.Domain.Budgets.RevenueBudget.DTOs;
using MIS.Domain.CacheDBStrategy.Collections;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.Shared;
using MIS.Infrastructure.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace MIS.Infrastructure.Repositories
{
    internal partial class CollectionReportRepository : Repository<Domain.Collections.CollectionsReportArchive.CollectionsReportArchive, PaymentId>, ICollectionReportRepository
    {

        /// <summary>
        /// Throws when T has a public property whose name is not also a public property of
        /// CollectionReportDto; only names are compared, not types. A T with properties Amount and
        /// Foo fails with "Invalid properties selected: Foo".
        /// </summary>
        private void ValidateProjection<T>()
        {
            var allowedProperties = typeof(CollectionReportDto)
                .GetProperties()
                .Select(p => p.Name)
                .ToHashSet();

            // The HashSet uses the default string comparer, so the match is ordinal and
            // case-sensitive: a property named amount would be rejected.
            var projectedProperties = typeof(T)
                .GetProperties()
                .Select(p => p.Name)
                .Where(p => !allowedProperties.Contains(p))
                .ToList();

            // A T with no properties, or only allowed names, passes without error.
            if (projectedProperties.Any())
            {
                throw new InvalidOperationException($"Invalid properties selected: {string.Join(", ", projectedProperties)}");
            }

        }

        /// <summary>
        /// Each Where clause is skipped when its criterion is null, blank or empty, so an empty
        /// CollectionFilter keeps every row. NotAgencyCodes excludes and AgencyCodes includes, and
        /// both apply when both are set. Date bounds are inclusive and compare full date-times, so
        /// an EndDate with a zero time part drops payments later that same day. Nothing runs until
        /// the caller enumerates the result.
        /// </summary>
        public IQueryable<T> CollectionReportsLocal<T>(CollectionFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter, Expression<Func<CollectionReportDto, T>> selector) where T : class
        {
           var collectionsList = _collectionReportCaches.AsQueryable()
                .Where(x =>
                string.IsNullOrWhiteSpace(filter.RevenueCode) || x.RevenueCode == filter.RevenueCode)
                .Where(x => string.IsNullOrWhiteSpace(filter.PayerType) || x.PayerType == filter.PayerType)
                .Where(x => string.IsNullOrWhiteSpace(filter.PaymentRefNumber) || x.PaymentRefNumber == filter.PaymentRefNumber)
                .Where(x => filter.NotAgencyCodes == null || filter.NotAgencyCodes.Length <= 0 || !filter.NotAgencyCodes.Contains(x.AgencyCode))
                .Where(x => filter.AgencyCodes == null || filter.AgencyCodes.Length <= 0 || filter.AgencyCodes.Contains(x.AgencyCode))
                .Where(x => !filter.StartDate.HasValue || x.PaymentDate >= filter.StartDate.Value)
                .Where(x => !filter.EndDate.HasValue || x.PaymentDate <= filter.EndDate.Value)
                .Where(x => !filter.FromYear.HasValue || x.PaymentDate.Year >= filter.FromYear.Value)
                .Where(x => !filter.ToYear.HasValue || x.PaymentDate.Year <= filter.ToYear.Value);

            //^^filters applied

            if (taxPayerArchiveFilter.RevenueOfficeId.HasValue)
            {
                // RevenueOfficeId replaces any AgencyLocations the caller supplied, and the change
                // is written onto the filter object passed in, so the caller sees it afterwards.
                taxPayerArchiveFilter.AgencyLocations = new string[] { taxPayerArchiveFilter.RevenueOfficeId.Value.ToString() };
            }

            if (taxPayerArchiveFilter.AgencyLocations?.Length > 0)
            {
                // Offices are matched by their string form: RevenueOfficeId 12 matches "12" but
                // not "012".
                collectionsList = collectionsList.Where(t => taxPayerArchiveFilter.AgencyLocations.Contains(t.RevenueOfficeId.ToString()));
            }    

            // AgentUtins and AgentUtin are applied together when both are set, so a single
            // AgentUtin that is not in the list yields no rows.
            if (taxPayerArchiveFilter.AgentUtins?.Count > 0)
            {
                collectionsList = collectionsList.Where(t => taxPayerArchiveFilter.AgentUtins.Contains(t.PayerID));
            }

            if (!string.IsNullOrWhiteSpace(taxPayerArchiveFilter.AgentUtin))
            {
                collectionsList = collectionsList.Where(t => t.PayerID == taxPayerArchiveFilter.AgentUtin);
            }

          // The selector runs on the full DTO after this projection, so it can only read
          // CollectionReportDto members. For example, the distribution query narrows each row to
          // PaymentMethod and Amount.
          return collectionsList.Select(e => new CollectionReportDto
            {
                RevenueOfficeId = e.RevenueOfficeId,
                RevenueOfficeName = e.RevenueOfficeName,
                LgaId = e.LgaId,
                LgaName = e.LgaName,
                PaymentId = e.Id.Value,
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
                PaymentMethod = e.PaymentMethod,
                PaymentStatus = e.PaymentStatus,
                DateChequeReturned = e.DateChequeReturned,
                Month = e.Month,
                MonthName = e.MonthName,
                Year = e.Year,
                MonthYear = e.MonthYear,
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
                PayerType = e.PayerType,
            }).Select(selector);
        }

        public async Task<CollectionReport> GetByPaymentIdAsync(PaymentId paymentId, CancellationToken cancellationToken)
        {
            // FindAsync looks up the primary key PaymentId and returns null when no entity has
            // that key.
            return await _collectionReports.FindAsync(new object[] { paymentId }, cancellationToken);
        }

        public async Task<IQueryable<CollectionReport>> GetAllAsync(CancellationToken cancellationToken)
        {
            // Returns the query itself rather than loaded rows; callers compose on it and execute
            // it later.
            return await Task.Run(() => _activeCollectionReports);
        }

        public async Task AddAsync(CollectionReport collectionReport, CancellationToken cancellationToken)
        {
            // Only marks the entity as Added; the insert happens when the context saves.
            await _collectionReports.AddAsync(collectionReport, cancellationToken);
        }

        public async Task UpdateAsync(CollectionReport collectionReport, CancellationToken cancellationToken)
        {
            // Update marks the entity, and untracked entities reachable from it, as Modified.
            await Task.Run(() => _collectionReports.Update(collectionReport));
        }

        public async Task DeleteAsync(PaymentId paymentId, CancellationToken cancellationToken)
        {
            // An unknown id is ignored silently, so deleting a missing report does not throw.
            var collectionReport = await GetByPaymentIdAsync(paymentId, cancellationToken);
            if (collectionReport is not null)
            {
                _collectionReports.Remove(collectionReport);
            }
        }

        public async Task<IQueryable<CollectionReportDto>> GetCollectionReportsIQueriableAsync(CollectionFilter filter)
        {
            // Both branches call the same method, so IsV1 does not change the result.
            if (filter.IsV1)
            {
                return await GetCollectionReportsFilterableAsync(filter);
            }

            return await GetCollectionReportsFilterableAsync(filter);
        }

        private async Task<IQueryable<CollectionReportDto>> GetCollectionReportsFilterableAsync(CollectionFilter filter)
        {
            var merchantCode = _appSettings.Value.MerchantCode;
            // Rows read here come from the "_Collections_" entry. The factory projects every
            // cached record with no filter applied, so every call that fills this entry loads the
            // whole set; the filter is applied to the list read back.
            var collectionsList = await _cacheService.GetAsync(
                key: "_Collections_",
                retrieveData: key => _collectionReportCaches.AsQueryable()
                .Select(e => new CollectionReportDto
                {
                    RevenueOfficeId = e.RevenueOfficeId,
                    RevenueOfficeName = e.RevenueOfficeName,
                    LgaId = e.LgaId,
                    LgaName = e.LgaName,
                    PaymentId = e.Id.Value,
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
                    PaymentMethod = e.PaymentMethod,
                    PaymentStatus = e.PaymentStatus,
                    DateChequeReturned = e.DateChequeReturned,
                    Month = e.Month,
                    MonthName = e.MonthName,
                    Year = e.Year,
                    MonthYear = e.MonthYear,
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
                    PayerType = e.PayerType,
                }).ToListAsync());

            // FilterCacheResult receives an empty TaxPayerArchiveFilter, so no office or agent
            // criteria apply on this path; the Year filter is added afterwards. AsQueryable wraps
            // the in-memory list, so later operators run as LINQ to Objects.
            return await Task.Run(() => FilterCacheResult(collectionsList, filter, new TaxPayerArchiveFilter())
                .Where(x => !filter.Year.HasValue || x.Year == filter.Year.Value)
                .AsQueryable());

        }

        public async Task CacheCollectionReportsAsync(CancellationToken cancellationToken)
        {
            // Expiration comes from CacheExpirationLongInMinute in the application settings and is
            // passed as minutes.
            var duration = _appSettings.Value.CacheExpirationLongInMinute;
            // cacheGKey is a different key from "_Collections_", so filling one entry does not
            // refresh the other.
            await _cacheService.SetAsync(key: cacheGKey, retrieveData: async (key) =>
            {
                // AsNoTracking keeps the loaded rows out of the change tracker, since they are
                // only copied into DTOs.
                var collectionsList = await _activeCollectionReports.AsNoTracking()
                .OrderByDescending(t => t.PaymentDate)
                .Select(e => new CollectionReportDto
                {
                    PaymentId = e.Id.Value,
                    PaymentRefNumber = e.PaymentRefNumber,
                    PaymentDate = e.PaymentDate ?? DateTime.MinValue,
                    PayerID = e.PayerID,
                    PayerName = e.PayerName,
                    TelephoneNumber = e.TelephoneNumber,
                    Amount = e.Amount ?? 0,
                    RevenueListID = e.RevenueId ?? 0,
                    RevenueCode = e.RevenueCode,
                    RevenueName = e.RevenueName,
                    AgencyCode = e.AgencyCode,
                    AgencyName = e.AgencyName,
                    PaymentStatus = e.ValueStatus,
                    ReversalId = e.ReversalId,
                    ReceiptNo = e.ReceiptNo,
                    ControlNumber = e.ControlNumber,
                    PayerAddress = e.PayerAddress,
                    IsReversed = e.IsReversed == true,
                    PayerUtin = e.PayerUtin,
                    DratetraReceipt = e.DratetraReceipt,
                }).ToListAsync(cancellationToken);

                return collectionsList;
            }, minutes: duration, cancellationToken);
        }

        /// <summary>
        /// Totals amount and count per payment method for the range, agencies and office locations.
        /// Rows (Card, 100), (Card, 50) and (null, 20) give Card with 150 and count 2, plus
        /// "Unknown Payment Method" with 20 and count 1.
        /// </summary>
        public async Task<IQueryable<PaymentTypeDistributionDto>> GetPaymentTypesDistributionAsync(
                DateTime startDate,
                DateTime endDate,
                string[] agencyCodes,
                string[] agencyLocations, CancellationToken cancellationToken)
        {

            var filter = new CollectionFilter
            {
                StartDate = startDate,
                EndDate = endDate,
                AgencyCodes = agencyCodes
            };
            var taxpayerFilter = new TaxPayerArchiveFilter()
            {
                AgencyLocations = agencyLocations
            };

            // ToList at the end runs the grouping synchronously here; Task.Run only wraps the
            // finished list.
            var distribution = CollectionReportsLocal(filter, taxpayerFilter, cr => new
            {
                cr.PaymentMethod,
                cr.Amount
            })
                .GroupBy(cr => cr.PaymentMethod)
                .Select(g => new PaymentTypeDistributionDto
                {
                    PaymentMethod = g.Key ?? "Unknown Payment Method",
                    Amount = g.Sum(x => x.Amount),
                    Count = g.Count()
                }).ToList();

            return await Task.Run(() => distribution.AsQueryable());
        }

        public async Task<IQueryable<CollectionTrendsDto>> GetCollectionTrendsAsync(
            DateTime startDate,
            DateTime endDate,
            string[] agencyCodes,
            string[] agencyLocations,
            CancellationToken cancellationToken)
        {
            // Passes the range, agency codes and locations on to GetCollectionTrends and returns
            // its result.
            return await GetCollectionTrends(startDate, endDate, agencyCodes, agencyLocations);
        }

        public async Task<IQueryable<CollectionTrendsDto>> GetWTHCollectionTrendsAsync(
            DateTime startDate,
            DateTime endDate,
            string[] agencyCodes,
            string[] agencyLocations,
            CancellationToken cancellationToken)
        {
            // Passes the same arguments on to CollectionTrendsAsync.
            return await CollectionTrendsAsync(startDate, endDate, agencyCodes, agencyLocations);
        }

        public async Task<IQueryable<CollectionReportDto>> GetTransactionDetailsByAgencyAsync(
            DateTime startDate,
            DateTime endDate,
            string[] agencyCodes,
            string[] agencyLocations,
            string agencyCode,
            CancellationToken cancellationToken)
        {
            // The agency filter holds just the single agencyCode, so only that agency's
            // transactions inside the date range and locations are returned.
            var filter = new CollectionFilter
            {
                StartDate = startDate,
                EndDate = endDate,
                AgencyCodes = new string[] { agencyCode }
            };

            var taxPayerArchiveFilter = new TaxPayerArchiveFilter() { AgencyLocations = agencyLocations};

            // The result is a deferred query; it runs when the caller enumerates it.
            var collections = CollectionReportsLocal(filter, taxPayerArchiveFilter);

            return  collections.AsQueryable();
        }

        public async Task<CollectionsSummaryDto> GetCollectionsSummaryAsync(
            DateTime startDate,
            DateTime endDate,
            string[] agencyCodes, 
            string[] agencyLocations,
            CancellationToken cancellationToken)
        {
            // Collections are filtered by range, agency codes and locations, while the budget
            // lookup receives only the range and agency codes.
            var filter = new CollectionFilter
            {
                StartDate = startDate,
                EndDate = endDate,
                AgencyCodes = agencyCodes
            };
            var taxpayerFilter = new TaxPayerArchiveFilter()
            {
                AgencyLocations = agencyLocations
            };
            var revenueBudget = await GetBudgetedRevenue(startDate, endDate, agencyCodes);
            // Budget amounts are summed in memory after GetBudgetedRevenue returns them.
            var revenueBudgetSum = revenueBudget.Sum(x => x.Amount);
            // Grouping on the constant 1 puts every matching row into one group, so the three
            // aggregates come back as a single summary. Amounts 100 (Card), 50 (Cash) and 30
            // (Card) give TotalCollections 180, count 3 and PaymentTypeCount 2. With no rows there
            // is no group, and FirstOrDefault yields null.
            var statistics = CollectionReportsLocal(filter, taxpayerFilter, cr => new
            {
                cr.PaymentMethod,
                cr.Amount
            })
                .GroupBy(cr => 1)
                .Select(g => new CollectionsSummaryDto
                {
                    TotalCollections = g.Sum(cr => cr.Amount),
                    TotalCollectionCount = g.Count(),
                    PaymentTypeCount = g.Select(cr => cr.PaymentMethod).Distinct().Count()
                }).FirstOrDefault();
            // The budget total is set separately because the grouped query cannot see
            // revenueBudgetSum.
            if (statistics != null)
            {
                statistics.TotalBudgetAmount = revenueBudgetSum;
            }
            // With no matching collections the budget total still reports revenueBudgetSum.
            statistics ??= new CollectionsSummaryDto()
            {
                TotalCollections = 0,
                TotalCollectionCount = 0,
                PaymentTypeCount = 0,
                TotalBudgetAmount = revenueBudgetSum
            };
            return statistics;
        }

        /// <summary>
        /// Null startDate or endDate leaves that bound open, and null or empty agencyCodes or
        /// agencyLocations skip those filters. ToList runs the query at once and returns the
        /// matching rows.
        /// </summary>
        public async Task<List<CollectionReportDto>> GetCollectionsAsync(
            DateTime? startDate,
            DateTime? endDate,
            string[] agencyCodes, 
            string[] agencyLocations)
        {
            var filter = new CollectionFilter
            {
                StartDate = startDate,
                EndDate = endDate,
                AgencyCodes = agencyCodes
            };

            var taxPayerArchiveFilter = new TaxPayerArchiveFilter() { AgencyLocations = agencyLocations };

            var collections = CollectionReportsLocal(filter, taxPayerArchiveFilter);

            return collections.ToList();
        }

    }
}
