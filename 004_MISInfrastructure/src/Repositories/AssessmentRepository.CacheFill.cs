/*
 * Builds the next batch of assessment cache rows. It finds the highest Id already cached and
 * fetches assessments using it as the filter's LastId, taking at most 2000 of them in Id order. It
 * looks up the archived taxpayer records for those rows' agent UTINs to attach a revenue office
 * and LGA to each row. It saves the rows in one call, and a failed save is logged rather than
 * thrown.
 */
using MIS.Domain.Assessments.Assessment;
using MIS.Domain.CacheDBStrategy.Assessments;
using MIS.Domain.Collections.Collection;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Domain.Shared;
using Dapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using MIS.Domain.Assessments.Assessment.DTOs;

namespace MIS.Infrastructure.Repositories;

internal partial class AssessmentRepository : IAssessmentRepository
{
    private async Task UpdateAssessmentCache()
    {
        // Maps agency code to agency name; ToDictionary throws if two agencies share a code.
        var allAgenciesDictionary = (await _collectionAgencyRepository.GetAllAsync()).ToDictionary(
            keySelector: k => k.AgencyCode,
            elementSelector: v => v.AgencyName
        );

        IQueryable<AssessmentCache> _assessmentCacheRepository = __assessmentCacheRepository;
        // Picks the cache row with the largest Id; on an empty cache this is null, so LastId below
        // is null too.
        var lastCacheAssessmentCache1 = _assessmentCacheRepository.Where(ac => ac.Id != null)
            .OrderByDescending(ac => ac.Id).FirstOrDefault();

        var getAssessmentAsync = await GetFiterableAllAsync(new AssessmentFilter { LastId = lastCacheAssessmentCache1?.Id.Value });

        // Ascending Id order before Take(2000) caps each run at the 2000 lowest-Id rows returned
        // by the filter.
        var assessments = await getAssessmentAsync.OrderBy(x => x.Id).AsQueryable().Take(2000).ToListAsync();

        // A set, so each UTIN goes to the archive lookup once however many assessments share it.
        var agentUtinHashSet = assessments.Select(x =>x.AgentUtin).ToHashSet();

        var revenueOfficesArchiveDetailsResult = await _payerService.GetRelevantTaxPayersArchivesAsync(new TaxPayerArchiveFilter
        {
            AgentUtins = agentUtinHashSet
        });

        // Archives with a null or empty office name are dropped, and the rest are keyed by archive
        // Id; a repeated Id would make ToDictionary throw.
        var revenueOffices = revenueOfficesArchiveDetailsResult.Where(x=>!String.IsNullOrEmpty(x.RevenueOfficeName)).ToDictionary(
            keySelector: k => k.Id.Value,
            elementSelector: v => new MyOffice()
            {
                Id = v.RevenueOfficeId,
                Name = v.RevenueOfficeName?.Trim(),
                LgaID = v.LgaId,
                LgaName = v.LgaName,

            }
        );

        // Each row takes the office and LGA of its payer's archived registration; a payer without
        // one takes the archive's "~" entry, the headquarters.
        MyOffice OfficeOf(string? agentUtin) => revenueOffices.GetValueOrDefault(agentUtin ?? "~") ?? revenueOffices["~"];

        // The projection is lazy, so the office lookups run only when the sequence is enumerated
        // during the save below. Rows are produced in creation-date order, not Id order.
        var assessmentCaches = assessments.OrderBy(x => x.DateCreated)
            .Select(assessment => assessment.ToAssessmentDetailDto()).ToList().Select(e =>
                new AssessmentCache
                {
                    Id = new AssessmentID(e.AssessmentID.Value),
                    RevenueOfficeId = OfficeOf(e.AgentUtin).Id,
                    RevenueOfficeName = OfficeOf(e.AgentUtin).Name,
                    LgaId = OfficeOf(e.AgentUtin).LgaID,
                    LgaName = OfficeOf(e.AgentUtin).LgaName,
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
                }
            );

        try
        {
            await AddRangeAsync(assessmentCaches);
        }
        catch (Exception ex)
        {
            // Only the stack trace is logged and the exception is swallowed, so the caller carries
            // on as if the save succeeded.
            _logger.Log(LogLevel.Error, GetEventId(LogFunction.JOBS), "Unable To Save Assessment to AssessmentCache  Async To Local DB - > {Errors}", ex.StackTrace);
        }
    }

}
