/*
 * Builds a filtered query over cached assessment records and projects each match into a detail
 * DTO, and refreshes the assessment cache entry. The filtering in AssessmentsLocal runs in stages:
 * agency, payer and revenue-code conditions first, then ID and date-range conditions, then
 * optional revenue-office and agent conditions taken from the archive filter. Both caching methods
 * store under the same key with the long expiration from app settings. GetAllAsync hands back the
 * repository's assessment collection on a task.
 */
using Microsoft.Extensions.Options;
using MIS.Application.Abstractions.Caching;
using MIS.Domain.Assessments.Assessment;
using MIS.Domain.Assessments.Assessment.DTOs;
using MIS.Domain.CacheDBStrategy.Assessments;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Infrastructure.Helpers;
using System.Linq.Expressions;

namespace MIS.Infrastructure.Repositories;

internal partial class AssessmentRepository : IAssessmentRepository
{
    public IQueryable<AssessmentDetailDto?> AssessmentsLocal(AssessmentFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter)
    {
        // Each condition passes every record when its filter array is null or empty, so an unset
        // filter never narrows the result.
        var query = __assessmentCacheRepository
                .Where(x => filter.NotAgencyCodes == null || filter.NotAgencyCodes.Length == 0 || !filter.NotAgencyCodes.Contains(x.AgencyCode))
                .Where(x => filter.AgencyCodes == null || filter.AgencyCodes.Length == 0 || filter.AgencyCodes.Contains(x.AgencyCode))
                .Where(x => filter.PayerUtin == null || filter.PayerUtin.Length == 0 || filter.PayerUtin.Contains(x.AgentUtin))
                ;

        var dashboardQuery = query
          .Where(x => filter.RevenueCode == null || x.RevenueCode == filter.RevenueCode)
          .Where(x => filter.NotRevenueCode == null || x.RevenueCode != filter.NotRevenueCode);

        var dashboardExtendedQuery = dashboardQuery
            .Where(x => filter.AssessmentId == null || x.Id == new AssessmentID(filter.AssessmentId.Value))
            .Where(x => !filter.StartDate.HasValue || x.DateCreated >= filter.StartDate.Value) // Start date filter
            .Where(x => !filter.EndDate.HasValue || x.DateCreated <= filter.EndDate.Value) // End date filter
            .Where(x => !filter.FromYear.HasValue || x.DateCreated.Value.Year >= filter.FromYear.Value) // Year filter
            .Where(x => !filter.ToYear.HasValue || x.DateCreated.Value.Year <= filter.ToYear.Value); // Year filter


        // A revenue office ID overwrites any AgencyLocations on the caller's filter object, so the
        // caller sees that change afterwards. For example, RevenueOfficeId 12 becomes ["12"].
        if(taxPayerArchiveFilter.RevenueOfficeId.HasValue)
        {
            taxPayerArchiveFilter.AgencyLocations = [$"{taxPayerArchiveFilter.RevenueOfficeId.Value}"];
        }

        //archive filter
        if (taxPayerArchiveFilter.AgencyLocations != null && taxPayerArchiveFilter.AgencyLocations.Length > 0)
        {
            // Matches on the office ID as text. In the example above, only records whose
            // RevenueOfficeId prints as "12" remain.
            dashboardExtendedQuery = dashboardExtendedQuery.Where(t => taxPayerArchiveFilter.AgencyLocations.Contains(t.RevenueOfficeId.ToString()));
        }

        if (taxPayerArchiveFilter.AgentUtins != null && taxPayerArchiveFilter.AgentUtins.Count > 0)
        {
            // A null AgentUtin becomes "~", so such records are kept only if the list itself
            // contains "~".
            dashboardExtendedQuery = dashboardExtendedQuery.Where(t => taxPayerArchiveFilter.AgentUtins.Contains(t.AgentUtin ?? "~"));
        }
        // This applies on top of the AgentUtins list. When both are set, a record must satisfy
        // both.
        if (!string.IsNullOrWhiteSpace(taxPayerArchiveFilter.AgentUtin))
        {
            dashboardExtendedQuery = dashboardExtendedQuery.Where(t => t.AgentUtin == taxPayerArchiveFilter.AgentUtin);
        }

        // The projection stays deferred, so the filters run only when the caller enumerates the
        // result.
        return dashboardExtendedQuery.Select(e => new AssessmentDetailDto
        {
            RevenueOfficeId = e.RevenueOfficeId,
            RevenueOfficeName = e.RevenueOfficeName,
            LgaId = e.LgaId,
            LgaName = e.LgaName,
            AgentUtin = e.AgentUtin,
            PayerName = e.PayerName,
            Amount = e.Amount,
            AgencyName = e.AgencyName,
            AgencyCode = e.AgencyCode,
            AmountPaid = e.AmountPaid,
            AssessmentBalance = e.AssessmentBalance,
            AssessmentRefNo = e.AssessmentRefNo,
            DateCreated = e.DateCreated,
            RevenueCode = e.RevenueCode,
            RevenueName = e.RevenueName,
            AssessmentID = e.Id.Value
        }).AsQueryable();
    }

    public async Task CacheAssessmentsAsync(CancellationToken cancellationToken)
    {
        var longCache = _appSettings.Value.CacheExpirationLongInMinute;
        // The cache expiration is taken from app settings on each call, so a changed setting
        // applies to the next write.
        await _cacheService.SetAsync(cacheGKey, CachingService, longCache);
    }

    public async Task TableCacheAssessmentsAsync(CancellationToken cancellationToken)
    {
        var gKey = cacheGKey;
        var longCache = _appSettings.Value.CacheExpirationLongInMinute;

       await _cacheService.SetAsync(gKey, CachingService, longCache);
    }

    public async Task<IQueryable<Assessment>> GetAllAsync()
    {
        // Task.Run only moves the return onto a pool thread. The collection itself is returned
        // without being enumerated.
        return await Task.Run(() =>
        {
            return __assessments;
        });
    }
}
