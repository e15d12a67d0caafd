/*
 * Declares the storage contract for collection reports: fetch, add, update and delete by
 * PaymentId, plus report queries scoped by a date range, agency codes and agency locations. Most
 * report methods return an IQueryable inside a Task, so the caller can add filtering, grouping or
 * paging before enumerating it. GetCollectionsAsync, CollectionReportsAsync and the revenue
 * contribution query instead return finished lists or response objects. The filter-object methods
 * take a CollectionFilter, and some also take a TaxPayerArchiveFilter from the payer registration
 * archive domain.
 */
using MIS.Domain.Collections.Collection.DTOs;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using System.Linq.Expressions;

namespace MIS.Domain.Collections.Collection;

public interface ICollectionReportRepository
{
    Task<CollectionReport> GetByPaymentIdAsync(PaymentId paymentId, CancellationToken cancellationToken);
    Task<IQueryable<CollectionReport>> GetAllAsync(CancellationToken cancellationToken);
    Task AddAsync(CollectionReport collectionReport, CancellationToken cancellationToken);
    Task UpdateAsync(CollectionReport collectionReport, CancellationToken cancellationToken);
    Task DeleteAsync(PaymentId paymentId, CancellationToken cancellationToken);

    /// <summary>
    /// The summary, payment type distribution and trend queries share the same four scope
    /// parameters: start, end, agency codes and agency locations.
    /// </summary>
    Task<IQueryable<CollectionAgencyDto>> GetCollectionsAgencySummaryAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken);
    Task<IQueryable<PaymentTypeDistributionDto>> GetPaymentTypesDistributionAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken);
    Task<IQueryable<CollectionTrendsDto>> GetCollectionTrendsAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken);
    /// <summary>
    /// agencyCode names the single agency to list; it is separate from the agencyCodes array that
    /// scopes the whole query.
    /// </summary>
    Task<IQueryable<CollectionReportDto>> GetTransactionDetailsByAgencyAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, string agencyCode, CancellationToken cancellationToken);
    Task<CollectionsSummaryDto> GetCollectionsSummaryAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken);
    Task SaveCollectionReportsAsync(CancellationToken cancellationToken);
    /// <summary>
    /// Unlike the queries above, every filter here is nullable and no CancellationToken is taken.
    /// The result is a List, so the rows are already materialized when the task completes.
    /// </summary>
    Task<List<CollectionReportDto>> GetCollectionsAsync(DateTime? startDate, DateTime? endDate, string[]? agencyCodes, string[]? agencyLocations);
    /// <summary>
    /// This overload takes a single filter object instead of separate scope parameters and returns
    /// a composable query of DTOs rather than entities.
    /// </summary>
    Task<IQueryable<CollectionReportDto>> GetCollectionReportsIQueriableAsync(CollectionFilter filter);
    Task CacheCollectionReportsAsync(CancellationToken cancellationToken);
    /// <summary>
    /// Takes both a collection filter and a payer-archive filter and returns a materialized list
    /// without taking a token.
    /// </summary>
    Task<List<CollectionReportDto>> CollectionReportsAsync(CollectionFilter filter,
                                                           TaxPayerArchiveFilter taxPayerArchiveFilter);
    Task<RevenueContributionsResponse> GetRevenueContributionsByMDAsAsync(string[]? agencyCodes, string[]? locationCodes, DateTime? fromDate, DateTime? toDate);

    Task<IQueryable<CollectionByRevenueTypeReportDto>> GetRevenueTypeTransactionsByAgencyAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, string agencyCode, CancellationToken cancellationToken);
    Task<IQueryable<CollectionReportDto>> GetTransactionDetailsByRevenueCodeAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, string revenueCode, string agencyCode, CancellationToken cancellationToken);

    Task<IQueryable<CollectionTrendsDto>> GetWTHCollectionTrendsAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken);

    IQueryable<CollectionReportDto> CollectionReportsLocal(CollectionFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter);
    /// <summary>
    /// These are synchronous forms that return IQueryable directly. The selector is an expression
    /// tree, so the projection to T stays part of the query a LINQ provider can translate. T must
    /// be a reference type.
    /// </summary>
    IQueryable<T> CollectionReportsLocal<T>(CollectionFilter filter,
                                        TaxPayerArchiveFilter taxPayerArchiveFilter,
                                        Expression<Func<CollectionReportDto, T>> selector) where T : class;
}
