/*
 * Builds assessment queries from an AssessmentFilter and the configured merchant code, and answers
 * existence checks and summary requests. ComputeBaseQuery only composes a deferred query, so
 * nothing runs until the caller enumerates it. Existence checks go to the cache repository, and
 * summaries are passed on to hcaEnv unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using MIS.Domain.Assessments.Assessment;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Infrastructure.Repositories;

internal partial class AssessmentRepository : Domain.Assessments.Assessment.IAssessmentRepository
{
    /// <summary>
    /// Wraps the raw long in AssessmentID so the comparison matches the key type stored in the
    /// cache repository.
    /// </summary>
    private async Task<bool> AssessmentExists(long id) =>
            await _assessmentCacheRepository.AnyAsync(t => t.Id == new Domain.Assessments.Assessment.AssessmentID(id));

    public async Task<IQueryable<Assessment>> ComputeBaseQuery(AssessmentFilter filter)
    {
        // When the merchant code setting is empty or whitespace, the merchant filter is off and
        // all merchants are included.
        var merchantCode = _appSettings.Value.MerchantCode;

        // Each condition is skipped when its filter field is null or an empty array, and all
        // conditions must hold together. For example, AgencyCodes ["A"] with NotAgencyCodes ["A"]
        // matches nothing.
        var baseQuery = __assessments
            .Where(x => string.IsNullOrWhiteSpace(merchantCode) || x.MerchantCode == merchantCode)
            .Where(x => filter.NotAgencyCodes == null || filter.NotAgencyCodes.Length == 0 || !filter.NotAgencyCodes.Contains(x.AgencyCode))
            .Where(x => filter.AgencyCodes == null || filter.AgencyCodes.Length == 0 || filter.AgencyCodes.Contains(x.AgencyCode))
            .Where(x => filter.PayerUtin == null || filter.PayerUtin.Length == 0 || filter.PayerUtin.Contains(x.AgentUtin))
            .Where(x => !filter.StartDate.HasValue || x.DateCreated >= filter.StartDate.Value)
            .Where(x => filter.RevenueCode == null || x.RevenueCode == filter.RevenueCode)
            .Where(x => filter.AssessmentId == null || x.Id == new AssessmentID(filter.AssessmentId.Value))
            .Where(x => filter.NotRevenueCode == null || x.RevenueCode != filter.NotRevenueCode)
            .Where(x => !filter.EndDate.HasValue || x.DateCreated <= filter.EndDate.Value)
            .Where(x => filter.LastDate == null || x.DateCreated >= filter.LastDate)
            .Where(x => !filter.LastId.HasValue || x.Id >= new AssessmentID(filter.LastId.Value))
            .Where(x => !filter.FromYear.HasValue || x.DateCreated.Value.Year >= filter.FromYear.Value)
            .Where(x => !filter.ToYear.HasValue || x.DateCreated.Value.Year <= filter.ToYear.Value)
       .AsQueryable();

        return baseQuery;
    }

    public async Task<IEnumerable<AssessmentDetailDto>> GetAssessmentSummaryAsync(AssessmentFilter filter)
    {
        // The result is returned as received, with no merchant filtering applied here.
        var allAssessments = await hcaEnv.GetAssessmentSummaryAsync(filter);
        return allAssessments;
    }
}
