/*
 * Declares the tax-certificate service. Summary, trend, category and expiration reads are scoped
 * by an optional date range and agency codes. Detail lookups go by revenue office, payer type,
 * certificate id or TCC number. Filterable certificate queries round it out, and some of them also
 * take a taxpayer-archive filter.
 */
using MIS.Domain.TaxCertificates.TaxCertificate;
using MIS.Domain.TaxCertificates.TaxCertificate.DTOs;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;

namespace MIS.Application.TaxCertificateService;

public interface ITaxCertificateService
{
    Task<SummaryData> GetSummaryDataAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes);
    Task<IEnumerable<CertificateData>> GetCertificatesByDateRangeAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes);
    Task<TrendsData?> GetCertificateIssuanceTrendsAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes);
    Task<CategoriesData> GetCertificateCategoriesAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes);
    Task<CategoriesData> GetCertificateCategoriesByPayerTypeAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes);
    Task<ExpirationRatesData> GetCertificateExpirationRatesAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes);
    /// <summary>
    /// The revenue office id is a long here, while the single-certificate lookup below takes a
    /// string id.
    /// </summary>
    Task<IEnumerable<TaxCertificateDTO>> GetCertificateDetailsByRevenueOfficeIdAsync(long id, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes);
    Task<IEnumerable<TaxCertificateDTO>> GetCertificateDetailsByPayerTypeAsync(string payerType, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes);
    Task<TaxCertificateDTO> GetCertificateDetailsByIdAsync(string id);
    /// <summary>
    /// Synchronous, and returns an IQueryable, so callers can keep composing it before it executes.
    /// </summary>
    IQueryable<TaxCertificateDTO> GetAllTaxCertificateFilterable(TaxCertificateFilter taxCertificateFilter);
    /// <summary>
    /// Takes a certificate filter and a taxpayer-archive filter. TaxCertificatesLocal below takes
    /// the same pair but returns an IQueryable synchronously instead of a task of results.
    /// </summary>
    Task<IEnumerable<TaxCertificateDTO>> TaxCertificatesAsync(TaxCertificateFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter);
    IQueryable<TaxCertificateDTO> TaxCertificatesLocal(TaxCertificateFilter taxCertificateFilter, TaxPayerArchiveFilter taxPayerArchiveFilter);
    Task<List<TccInfo>> GetCertificateTccHistory(string tccNo);
    /// <summary>
    /// Certificates issued per type in the range: one row per certificate category.
    /// </summary>
    Task<IEnumerable<CertificateDetails>> GetTaxCertificateCountByTypeAsync(DateTime? dateFrom, DateTime? dateTo, string?[] agencyCodes);
}
