/*
 * Reads collection report rows through a cache. Each public method defines a search function,
 * which looks up stored index values for a key under the FetchCollectionsFromArchive category, and
 * a fall-through function, which builds a query against the archives. Both functions are passed,
 * with that category, to CacheDecorator. Whether a query covers every merchant or only the
 * caller's depends on the CollectionsWrite scope. The list read also narrows by financial year and
 * merges near-duplicate rows.
 */
using Dapper;
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.Collections.CollectionsReportArchive;
using MIS.Domain.CacheDBStrategy.Collections;
using MIS.Domain.CacheDBStrategy.Common.Enums;
using MIS.Domain.ExpressionExtension;
using MIS.Domain.Memory;
using MIS.Domain.PaymentIntegration.BankSubmission.DTOs;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.PayersProfile;
using MIS.Domain.Common.Enum;
using Microsoft.EntityFrameworkCore;
using System.Data;
using System.Linq.Expressions;
using MIS.Domain.CacheDBStrategy.Common.ObjectConverters;

namespace MIS.Infrastructure.Repositories;

internal partial class CollectionReportRepository : Repository<CollectionsReportArchive, PaymentId>, ICollectionReportRepository
{
    /// <summary>
    /// Both local functions capture yearFilter, merchantCode and filter, so the year is derived
    /// once per call. The method returns null, not an empty list, when nothing is found.
    /// </summary>
    public async Task<List<CollectionReportCache>> GetCollectionsFromCacheAsync(string merchantCode, TaxPayerArchiveFilter taxPayerArchiveFilter, CollectionFilter filter)
    {
        // yearFilter is only a fallback. Wherever a financial year is chosen below, filter.Year
        // wins when it is set.
        var yearFilter = ApplyFilter(filter, taxPayerArchiveFilter);

        IQueryable<CollectionReportDto> CacheSearchFunc(string key)
        {
            // The key comes from CacheDecorator, and the category matches the one SaveToCacheAsync
            // uses further down.
            var indexKey = CacheIndexGenerator.GenerateSearchIndex(key, CacheIndexCategories.FetchCollectionsFromArchive);
            var dbParameters = _database.SearchValuesArrays(indexKey);

            // Selecting typed NULL columns with WHERE 1 = 0 yields zero rows that still have the
            // DTO's column shape. This gives the caller an empty query rather than null.
            if (!dbParameters.Any())
                return _database.SqlQuery<CollectionReportDto>(CommandType.Text, "SELECT CAST(NULL AS nvarchar(50)) AS PersonId, CAST(NULL AS nvarchar(50)) AS PersonType, CAST(NULL AS nvarchar(100)) AS PhoneNumber, CAST(NULL AS nvarchar(100)) AS EmailAddress, CAST(NULL AS forte_money_type) AS Amount, CAST(NULL AS int) AS Year, CAST(NULL AS int) AS Month, CAST(NULL AS datetime2) AS FiledOnDate, CAST(NULL AS nvarchar(50)) AS MerchantCode, CAST(NULL AS nvarchar(50)) AS MerchantName, CAST(NULL AS nvarchar(50)) AS SubmissionStatus, CAST(NULL AS int) AS InstitutionId, CAST(NULL AS nvarchar(50)) AS InstitutionName, CAST(NULL AS nvarchar(50)) AS CustomerName WHERE 1 = 0");

            // For example, filter.Year = 2023 with yearFilter = 2022 gives 2023; a null
            // filter.Year with yearFilter = 2022 gives 2022.
            int? financialYear = filter.Year ?? yearFilter;
            if (!financialYear.HasValue)
                return FetchCollectionsFromArchivesAsync(dbParameters);

            return FetchCollectionsFromArchivesAsync(dbParameters).Where(x => x.Year == financialYear);
        };

        IQueryable<CollectionReportDto> CacheFallThroughFunc(string key)
        {
            // The key argument is ignored; the query is rebuilt from the captured merchantCode,
            // filter and yearFilter.
            return GetCollectionsCacheQuery(merchantCode, filter, yearFilter);
        }

        var collectionsList = await CacheDecorator.GetCachedEntitiesAsync(merchantCode, CacheSearchFunc, CacheFallThroughFunc, CacheIndexCategories.FetchCollectionsFromArchive);

        // An empty result is turned into null as well, so callers must null-check.
        if (collectionsList is null || collectionsList.Count == 0)
            return null;

        // Grouping uses FiledOnDate.Date, so rows that match on every other key field and were
        // filed on the same day become one entry. That entry keeps the latest time: rows at 09:00
        // and 15:30 yield one row at 15:30. Person, phone and email fields are not carried over.
        return collectionsList
            .AsQueryable()
            .GroupBy(a => new { a.CustomerName, a.Year, a.Month, a.Amount, a.MerchantCode, a.MerchantName, a.SubmissionStatus, a.InstitutionName, a.FiledOnDate.Date })
            .Select(a => new CollectionReportCache
            {
                MerchantName = a.Key.MerchantName,
                CustomerName = a.Key.CustomerName,
                MerchantCode = a.Key.MerchantCode,
                SubmissionStatus = a.Key.SubmissionStatus,
                InstitutionName = a.Key.InstitutionName,
                FiledOnDate = a.Max(x => x.FiledOnDate),
                Amount = a.Key.Amount,
                Year = a.Key.Year,
                Month = a.Key.Month
            }).ToList();
    }

    /// <summary>
    /// Runs the same query as the three-argument overload and saves its results under merchantCode
    /// in the FetchCollectionsFromArchive category before returning them.
    /// </summary>
    async Task<List<CollectionReportDto>> GetCollectionsCacheQuery(string merchantCode, TaxPayerArchiveFilter taxPayerArchiveFilter, CollectionFilter filter, int? yearFilter)
    {
        var collectionsList = GetCollectionsCacheQuery(merchantCode, filter, yearFilter);

        await _database.SaveToCacheAsync(merchantCode, collectionsList, CacheIndexCategories.FetchCollectionsFromArchive);

        // The spread runs the query and copies its rows into a new list.
        return [.. collectionsList];
    }

    IQueryable<CollectionReportDto> GetCollectionsCacheQuery(string merchantCode, CollectionFilter filter, int? yearFilter)
    {
        // Holders of the CollectionsWrite scope see every merchant's collections, and merchantCode
        // plays no part in their query.
        if (_userScopes.UserHasScope(TenantScopes.CollectionsWrite))
        {
            // get collections for all merchants
            int? financialYear = filter.Year ?? yearFilter;


            // When financialYear is null, the condition is always true, so no year restriction
            // applies.
            return FetchCollectionsFromArchives().Where(x => (!financialYear.HasValue || x.Year == financialYear));
        }
        else
        {
            // get collections for the single merchant
            int? financialYear = filter.Year ?? yearFilter;
            // Callers without that scope only get rows whose MerchantCode equals their own.
            var collectionsList = FetchCollectionsFromArchives().Where(x => x.MerchantCode == merchantCode);

            if (financialYear.HasValue)
                collectionsList = collectionsList.Where(x => x.Year == financialYear);

            return collectionsList;
        }
    }

    /// <summary>
    /// Follows the same cache pattern as the list read, but uses FoundEntityAsync to look for a
    /// single payment.
    /// </summary>
    public async Task<CollectionsReportArchive> GetCollectionAsync(PaymentId paymentId, string merchantCode, TaxPayerArchiveFilter taxPayerArchiveFilter, CollectionFilter filter)
    {
        IQueryable<CollectionReportDto> CacheSearchFunc(string key)
        {
            var indexKey = CacheIndexGenerator.GenerateSearchIndex(key, CacheIndexCategories.FetchCollectionsFromArchive);
            var dbParameters = _database.SearchValuesArrays(indexKey);

            if (!dbParameters.Any())
                return _database.SqlQuery<CollectionReportDto>(CommandType.Text, "SELECT CAST(NULL AS nvarchar(50)) AS PersonId, CAST(NULL AS nvarchar(50)) AS PersonType, CAST(NULL AS nvarchar(100)) AS PhoneNumber, CAST(NULL AS nvarchar(100)) AS EmailAddress, CAST(NULL AS forte_money_type) AS Amount, CAST(NULL AS int) AS Year, CAST(NULL AS int) AS Month, CAST(NULL AS datetime2) AS FiledOnDate, CAST(NULL AS nvarchar(50)) AS MerchantCode, CAST(NULL AS nvarchar(50)) AS MerchantName, CAST(NULL AS nvarchar(50)) AS SubmissionStatus, CAST(NULL AS int) AS InstitutionId, CAST(NULL AS nvarchar(50)) AS InstitutionName, CAST(NULL AS nvarchar(50)) AS CustomerName WHERE 1 = 0");

            // Unlike the list read, the index values go to SearchDatabaseAsync along with
            // FetchCollectionsFromArchive, and no year filter is applied.
            return _database.SearchDatabaseAsync(dbParameters, FetchCollectionsFromArchive);
        };

        IQueryable<CollectionReportDto> CacheFallThroughFunc(string key)
        {
            return GetCollectionQuery(paymentId, merchantCode, taxPayerArchiveFilter, filter);
        }

        var collection = await CacheDecorator.FoundEntityAsync(merchantCode, CacheSearchFunc, CacheFallThroughFunc, CacheIndexCategories.FetchCollectionsFromArchive);

        return collection;
    }

    IQueryable<CollectionReportDto> GetCollectionQuery(PaymentId paymentId, string merchantCode, TaxPayerArchiveFilter taxPayerArchiveFilter, CollectionFilter filter)
    {
        // Applies the same scope rule as the list query, matching on paymentId, and additionally
        // on merchantCode when the scope is missing.
        if (_userScopes.UserHasScope(TenantScopes.CollectionsWrite))
        {
            // get collections for all merchants
            return FetchCollectionsFromArchives()
                .Where(x => x.PaymentId == paymentId);
        }
        else
        {
            // get collections for the single merchant
            return FetchCollectionsFromArchives()
                .Where(x => x.MerchantCode == merchantCode && x.PaymentId == paymentId);
        }
    }
}
