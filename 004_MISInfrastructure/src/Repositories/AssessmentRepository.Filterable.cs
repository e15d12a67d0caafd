using MIS.Domain.Assessments.Assessment;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Infrastructure.Repositories;

internal partial class AssessmentRepository
{
    /// <summary>
    /// The top-level assessments of the configured merchant narrowed by the filter, as a deferred
    /// query; unset criteria are skipped.
    /// </summary>
    public Task<IQueryable<Assessment>> GetFiterableAllAsync(AssessmentFilter filter)
    {
        // A blank MerchantCode turns the merchant condition off, so assessments of every merchant
        // are included.
        var merchantCode = _appSettings.Value.MerchantCode;
        // Each condition is true when its criterion is unset. LastDate uses >=, so rows on that
        // date come back again unless LastId excludes them.
        var query = __assessments
            .Where(x => string.IsNullOrWhiteSpace(merchantCode) || x.MerchantCode == merchantCode)
            .Where(x => filter.NotAgencyCodes == null || filter.NotAgencyCodes.Length == 0 || !filter.NotAgencyCodes.Contains(x.AgencyCode))
            .Where(x => filter.AgencyCodes == null || filter.AgencyCodes.Length == 0 || filter.AgencyCodes.Contains(x.AgencyCode))
            .Where(x => filter.PayerUtin == null || filter.PayerUtin.Length == 0 || filter.PayerUtin.Contains(x.AgentUtin))
            .Where(x => !filter.StartDate.HasValue || x.DateCreated >= filter.StartDate.Value)
            .Where(x => !filter.EndDate.HasValue || x.DateCreated <= filter.EndDate.Value)
            .Where(x => filter.RevenueCode == null || x.RevenueCode == filter.RevenueCode)
            .Where(x => filter.NotRevenueCode == null || x.RevenueCode != filter.NotRevenueCode)
            .Where(x => filter.AssessmentId == null || x.Id == new AssessmentID(filter.AssessmentId.Value))
            .Where(x => filter.LastDate == null || x.DateCreated >= filter.LastDate)
            .Where(x => !filter.LastId.HasValue || x.Id > new AssessmentID(filter.LastId.Value))
            .Where(x => !filter.FromYear.HasValue || x.DateCreated.Value.Year >= filter.FromYear.Value)
            .Where(x => !filter.ToYear.HasValue || x.DateCreated.Value.Year <= filter.ToYear.Value);
        // Nothing runs here; the caller enumerates the query.
        return Task.FromResult(query);
    }
}

internal partial class AssessmentRepository
{
    /// <summary>
    /// The value stored under cacheGKey: every assessment as detail rows.
    /// </summary>
    private async Task<List<AssessmentDetailDto>> CachingService(string key)
        => (await FilterAsync(new AssessmentFilter(), new MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs.TaxPayerArchiveFilter())).ToList();
}

/// <summary>
/// For the balance, a TotalAmount of 10,000 and an AmountPaid of 2,500 give 7,500. An overpayment
/// gives a negative balance.
/// </summary>
internal static class AssessmentMappings
{
    public static AssessmentDetailDto ToAssessmentDetailDto(this Assessment a) => new()
    {
        AssessmentID = a.Id.Value,
        AgentUtin = a.AgentUtin,
        PayerName = a.PayerName,
        Amount = a.TotalAmount,
        AgencyName = a.AgencyName,
        AgencyCode = a.AgencyCode,
        AmountPaid = a.AmountPaid,
        AssessmentBalance = a.TotalAmount - a.AmountPaid,
        AssessmentRefNo = a.AssessmentRefNo,
        DateCreated = a.DateCreated,
        RevenueCode = a.RevenueCode,
        RevenueName = a.RevenueName
    };
}
