/*
 * Answers tax certificate reporting queries (summaries, trends, categories, expiration rates,
 * per-office and per-payer-type details, filterable listings and certificate history) by passing
 * each call's dates, agency codes or filters on to the injected repository. Only the count-by-type
 * method does work of its own: it turns the repository's category labels and counts into per-type
 * records. The repository is the only stored state, so the calls need no fixed order.
 */
using MIS.Application.TaxCertificateService;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.TaxCertificates.TaxCertificate;
using MIS.Domain.TaxCertificates.TaxCertificate.DTOs;

namespace MIS.Infrastructure.Services;

public class TaxCertificateService(ITaxCertificateRepository repository) : ITaxCertificateService
{
    /// <summary>
    /// Every method reads through this repository, and nothing else is kept between calls.
    /// </summary>
    private readonly ITaxCertificateRepository _repository = repository;

    /// <summary>
    /// Null dateFrom or dateTo values are passed on unchanged, so the repository decides how an
    /// open bound or an empty agencyCodes array is handled.
    /// </summary>
    public async Task<SummaryData> GetSummaryDataAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes)
    {
        return await _repository.GetSummaryDataAsync(dateFrom, dateTo, agencyCodes);
    }

    public async Task<IEnumerable<CertificateData>> GetCertificatesByDateRangeAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes)
    {
        return await _repository.GetCertificatesByDateRangeAsync(dateFrom, dateTo, agencyCodes);
    }

    public async Task<TrendsData> GetCertificateIssuanceTrendsAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes)
    {
        return await _repository.GetCertificateIssuanceTrendsAsync(dateFrom, dateTo, agencyCodes);
    }

    public async Task<CategoriesData> GetCertificateCategoriesAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes)
    {
        return await _repository.GetCertificateCategoriesAsync(dateFrom, dateTo, agencyCodes);
    }

    public async Task<IEnumerable<CertificateDetails>> GetTaxCertificateCountByTypeAsync(DateTime? dateFrom, DateTime? dateTo, string?[] agencyCodes)
    {
        // This reuses the category query rather than a separate count query. The null-forgiving
        // operator only silences the mismatch between string?[] and string[], so any null entries
        // still reach the repository.
        var categories = await _repository.GetCertificateCategoriesAsync(dateFrom, dateTo, agencyCodes!);
        // Zip pairs labels with counts by position and stops at the shorter sequence. For example,
        // Labels [A, B, C] with Data [5, 2] yields (A, 5) and (B, 2). The pairs are built lazily
        // each time the result is enumerated.
        return categories.Labels.Zip(categories.Data, (type, count) => new CertificateDetails { CertificateType = type, Count = count });
    }

    public async Task<CategoriesData> GetCertificateCategoriesByPayerTypeAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes)
    {
        return await _repository.GetCertificateCategoriesByPayerTypeAsync(dateFrom, dateTo, agencyCodes);
    }

    public async Task<ExpirationRatesData> GetCertificateExpirationRatesAsync(DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes)
    {
        return await _repository.GetCertificateExpirationRatesAsync(dateFrom, dateTo, agencyCodes);
    }

    public async Task<IEnumerable<TaxCertificateDTO>> GetCertificateDetailsByRevenueOfficeIdAsync(long id, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes)
    {
        return await _repository.GetCertificateDetailsByRevenueOfficeIdAsync(id, dateFrom, dateTo, agencyCodes);
    }

    public async Task<IEnumerable<TaxCertificateDTO>> GetCertificateDetailsByPayerTypeAsync(string payerType, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes)
    {
        return await _repository.GetCertificateDetailsByPayerTypeAsync(payerType, dateFrom, dateTo, agencyCodes);
    }

    public async Task<TaxCertificateDTO> GetCertificateDetailsByIdAsync(string id)
    {
        return await _repository.GetCertificateDetailsByIdAsync(id);
    }

    /// <summary>
    /// The repository's query is returned without being run, so any filtering, paging or counting
    /// the caller adds is composed into it before execution.
    /// </summary>
    public IQueryable<TaxCertificateDTO> GetAllTaxCertificateFilterable(TaxCertificateFilter taxCertificateFilter)
    {
        return _repository.GetAllTaxCertificateFilterable(taxCertificateFilter);
    }

    public Task<IEnumerable<TaxCertificateDTO>> TaxCertificatesAsync(TaxCertificateFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter)
        => _repository.TaxCertificatesAsync(filter, taxPayerArchiveFilter);

    public IQueryable<TaxCertificateDTO> TaxCertificatesLocal(TaxCertificateFilter taxCertificateFilter, TaxPayerArchiveFilter taxPayerArchiveFilter)
    {
        return _repository.TaxCertificatesLocal(taxCertificateFilter, taxPayerArchiveFilter);
    }

    public async Task<List<TccInfo>> GetCertificateTccHistory(string tccNo)
    {
        return await _repository.GetCertificateTccHistory(tccNo);
    }
}
