/*
 * Declares tax certificate storage keyed by TaxCertificateId, plus report queries over an optional
 * date window and a set of agency codes. Report methods return typed aggregates (summary, trends,
 * categories, expiration rates) or lists of certificate DTOs. The detail lists can be narrowed
 * further by revenue office id or payer type. Filtered access comes both as synchronous IQueryable
 * builders and as async methods with materialized results, alongside cache and save steps that
 * take a CancellationToken.
 */
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.TaxCertificates.TaxCertificate.DTOs;

namespace MIS.Domain.TaxCertificates.TaxCertificate;

public interface ITaxCertificateRepository
{
    Task<TaxCertificate> GetByIdAsync(TaxCertificateId id);
    Task<IQueryable<TaxCertificate>> GetAllAsync();
    Task AddAsync(TaxCertificate taxCertificate);
    Task UpdateAsync(TaxCertificate taxCertificate);
    Task DeleteAsync(TaxCertificateId id);

    // Report-related methods
    Task<SummaryData> GetSummaryDataAsync(
        DateTime? dateFrom,
        DateTime? dateTo,
        string[] agencyCodes);

    /// <summary>
    /// The signature allows a null dateFrom or dateTo. agencyCodes is not marked nullable here,
    /// unlike in the tax return queries.
    /// </summary>
    Task<IEnumerable<CertificateData>> GetCertificatesByDateRangeAsync(
        DateTime? dateFrom,
        DateTime? dateTo,
        string[] agencyCodes);

    Task<TrendsData> GetCertificateIssuanceTrendsAsync(
        DateTime? dateFrom,
        DateTime? dateTo,
        string[] agencyCodes);

    Task<CategoriesData> GetCertificateCategoriesAsync(
        DateTime? dateFrom,
        DateTime? dateTo,
        string[] agencyCodes);

    /// <summary>
    /// Uses the same CategoriesData result type as GetCertificateCategoriesAsync, so either result
    /// can be consumed the same way.
    /// </summary>
    Task<CategoriesData> GetCertificateCategoriesByPayerTypeAsync(
        DateTime? dateFrom,
        DateTime? dateTo,
        string[] agencyCodes);

    Task<ExpirationRatesData> GetCertificateExpirationRatesAsync(
        DateTime? dateFrom,
        DateTime? dateTo,
        string[] agencyCodes);

    /// <summary>
    /// These are drill-down lists: the first takes a long revenue office id and the second a
    /// payerType string. Both are still limited by the date window and the agency codes.
    /// </summary>
    Task<IEnumerable<TaxCertificateDTO>> GetCertificateDetailsByRevenueOfficeIdAsync(
        long id,
        DateTime? dateFrom,
        DateTime? dateTo,
        string[] agencyCodes);

    Task<IEnumerable<TaxCertificateDTO>> GetCertificateDetailsByPayerTypeAsync(
        string payerType,
        DateTime? dateFrom,
        DateTime? dateTo,
        string[] agencyCodes);

    /// <summary>
    /// Looks up by a plain string id rather than TaxCertificateId and returns a DTO instead of the
    /// entity.
    /// </summary>
    Task<TaxCertificateDTO> GetCertificateDetailsByIdAsync(string id);

    /// <summary>
    /// Synchronous and without a token; the caller composes further operators onto the returned
    /// query.
    /// </summary>
    IQueryable<TaxCertificateDTO> GetAllTaxCertificateFilterable(TaxCertificateFilter taxCertificateFilter);

    Task CacheCertificatesAsync(CancellationToken cancellationToken);
    Task SaveCertificatesAsync(CancellationToken cancellationToken);
    Task<IEnumerable<TaxCertificateDTO>> TaxCertificatesAsync(TaxCertificateFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter);
    /// <summary>
    /// Takes the same two filters as TaxCertificatesAsync but returns a composable query instead of
    /// awaited results.
    /// </summary>
    IQueryable<TaxCertificateDTO> TaxCertificatesLocal(TaxCertificateFilter taxCertificateFilter, TaxPayerArchiveFilter taxPayerArchiveFilter);
    /// <summary>
    /// Returns the history for one TCC number string as a materialized list of TccInfo.
    /// </summary>
    Task<List<TccInfo>> GetCertificateTccHistory(string tccNo);
}
