/*
 * Declares the collection queries: summaries, agency and payment type breakdowns, trends,
 * transaction drill-downs, and revenue contributions. Each takes agency codes and location codes
 * that scope its rows. Several methods return IQueryable for the caller to compose further. The
 * synchronous methods return results built for the second dashboard version.
 * SaveCollectionReportsAsync writes rather than reads, and CreateConnection hands out a raw
 * connection.
 */
using MIS.Domain.Collections.Collection;
using MIS.Domain.Collections.Collection.DTOs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace MIS.Application.Collections;

public interface ICollectionService
{
    /// <summary>
    /// The CancellationToken has no default here and in the methods after it, so every caller must
    /// pass one.
    /// </summary>
    Task<CollectionsSummaryDto> GetCollectionsSummaryAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken);
    /// <summary>
    /// The Task yields an IQueryable, so paging or sorting added by the caller becomes part of the
    /// same query.
    /// </summary>
    Task<IQueryable<CollectionAgencyDto>> GetCollectionsAgencySummaryAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken);
    Task<IQueryable<PaymentTypeDistributionDto>> GetPaymentTypesDistributionAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken);
    Task<IQueryable<CollectionTrendsDto>> GetCollectionTrendsAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken);
    /// <summary>
    /// agencyCodes and agencyLocations scope the rows, and the single agencyCode picks the agency
    /// being drilled into.
    /// </summary>
    Task<IQueryable<CollectionReportDto>> GetTransactionDetailsByAgencyAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, string agencyCode, CancellationToken cancellationToken);
    /// <summary>
    /// Takes nullable dates, so either end of the range may be open, and returns a materialized
    /// List rather than a query.
    /// </summary>
    Task<List<CollectionReportDto>> GetCollectionsAsync(DateTime? startDate, DateTime? endDate, string[] agencyCodes, string[] agencyLocations);
    /// <summary>
    /// Takes no filter or date range, only a token.
    /// </summary>
    Task SaveCollectionReportsAsync(CancellationToken cancellationToken);
    Task<IQueryable<CollectionReportDto>> GetCollectionReportsIQueriableAsync(CollectionFilter filter);
    /// <summary>
    /// Returns a materialized List, where CollectionReportsLocal below returns the same two
    /// filters' rows as a composable query.
    /// </summary>
    Task<List<CollectionReportDto>> CollectionReportsAsync(CollectionFilter filter, Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs.TaxPayerArchiveFilter taxPayerArchiveFilter);
    Task<RevenueContributionsResponse> GetRevenueContributionsByMDAsAsync(string[] agencyCodes, string[] locationCodes, DateTime? fromDate, DateTime? toDate);
    Task<IQueryable<CollectionByRevenueTypeReportDto>> GetRevenueTypeTransactionsByAgencyAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, string agencyCode, CancellationToken cancellationToken);
    /// <summary>
    /// Narrows to one revenue code within one agency, after the agency and location scope.
    /// </summary>
    Task<IQueryable<CollectionReportDto>> GetTransactionDetailsByRevenueCodeAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, string revenueCode, string agencyCode, CancellationToken cancellationToken);
    Task<IQueryable<CollectionTrendsDto>> GetWTHCollectionTrendsAsync(DateTime startDate, DateTime endDate, string[] agencyCodes, string[] agencyLocations, CancellationToken cancellationToken);
    /// <summary>
    /// This method is synchronous and returns an IQueryable of CollectionReportDto with no
    /// projection.
    /// </summary>
    IQueryable<CollectionReportDto> CollectionReportsLocal(CollectionFilter filter, Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs.TaxPayerArchiveFilter taxPayerArchiveFilter);
    /// <summary>
    /// The selector is an expression, not a delegate, so a query provider can translate the
    /// projection to T. T must be a reference type.
    /// </summary>
    IQueryable<T> CollectionReportsLocal<T>(CollectionFilter filter, Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs.TaxPayerArchiveFilter taxPayerArchiveFilter, Expression<Func<CollectionReportDto, T>> selector) where T : class;

    /// <summary>
    /// This method is synchronous, like the two after it. Dates are nullable, and location codes
    /// play the role of agency locations.
    /// </summary>
    List<RevenueByTypeDashV2Dto> GetRevenueByType(string[] agencyCodes, string[] locationCodes, DateTime? fromDate, DateTime? toDate);
    List<RevenueAgencyDashV2Dto> GetRevenueByAgency(string[] agencyCodes, string[] locationCodes, DateTime? fromDate, DateTime? toDate);
    FinancialSummaryDashV2Dto GetFinancialSummary(string[] agencyCodes, string[] locationCodes, DateTime? fromDate, DateTime? toDate);

    /// <summary>
    /// The collection reports as the revenue overview reads them: amount, date, LGA, revenue office, channel, revenue, agency.
    /// </summary>
    Task<List<RevenueCollectionDto>> RevenueCollectionAsync(CollectionFilter filter, Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs.TaxPayerArchiveFilter taxPayerArchiveFilter);
    /// <summary>
    /// A connection for the dashboard's own queries; the caller disposes it.
    /// </summary>
    System.Data.IDbConnection CreateConnection();
}
