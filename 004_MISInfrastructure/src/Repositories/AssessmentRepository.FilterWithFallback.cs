/*
 * Returns assessment detail rows from one of three sources, checked in order: a cache table if it
 * holds any row, then a keyed cache entry, and otherwise a fresh build. The fresh build combines
 * the filtered assessments with taxpayer archive records to attach a revenue office and LGA to
 * each row. When no record matches, the row gets headquarters values instead. The two cached paths
 * leave filtering to helper methods and only shape the output.
 */
using Microsoft.EntityFrameworkCore;
using MIS.Domain;
using MIS.Domain.Abstractions;
using MIS.Domain.Assessments.Assessment;
using MIS.Domain.Assessments.Assessment.DTOs;
using MIS.Domain.CacheDBStrategy.Assessments;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using Newtonsoft.Json;
using System.Linq.Expressions;


namespace MIS.Infrastructure.Repositories
{
    internal partial class AssessmentRepository : IAssessmentRepository
    {
        public async Task<IEnumerable<AssessmentDetailDto>> FilterAsync(AssessmentFilter filter, TaxPayerArchiveFilter taxPayerArchiveFilter)
        {
            // One row in the cache table is enough to use that path; its contents are not checked
            // here.
            var cacheDBFound = await __assessmentCacheRepository.FirstOrDefaultAsync()!=null;
            if (!cacheDBFound)
            {
                // A null result means no list is stored under cacheGKey.
                var g = await _cacheService.GetAsync<IEnumerable<AssessmentDetailDto>>(cacheGKey);

                if (g == null)
                {
                    // This waits on the task with Result instead of awaiting it, and makes a list
                    // so entries can be appended below.
                    var taxPayerArchive = _payerService.GetFilteredTaxPayerArchivesAsync(taxPayerArchiveFilter).Result.ToList();
                    // The task starts once, and its Result is read twice below, so the assessment
                    // query runs only once.
                    var qAssessment = GetFiterableAllAsync(filter);

                    // The agent UTINs of the filtered assessments narrow the second archive lookup
                    // to the taxpayers that matter.
                    var agentUtins = qAssessment.Result.Select(x => x.AgentUtin).ToHashSet();
                    var _regArchive2 = await _payerService.GetRelevantTaxPayersArchivesAsync(new TaxPayerArchiveFilter
                    {
                        AgentUtins = agentUtins
                    });

                    // Keeps entries from the first lookup whose Id also appears in the second and
                    // whose revenue office name is null or empty.
                    var taxPayerArchive2 = taxPayerArchive.Where(m => _regArchive2.Any(k=>k.Id.Value == m.Id.Value) && string.IsNullOrEmpty(m.RevenueOfficeName)).ToList();
                    taxPayerArchive.AddRange(taxPayerArchive2);

                    // Archive Id is the key because it is matched against each assessment's
                    // AgentUtin. ToDictionary throws if two named entries share an Id. An entry
                    // named "  North " becomes office "North".
                    var revenueOffices = taxPayerArchive
                    .Where(x => !string.IsNullOrEmpty(x.RevenueOfficeName))
                    .ToDictionary(
                        k => k.Id.Value,
                        v => new MyOffice
                        {
                            Id = v.RevenueOfficeId,
                            Name = v.RevenueOfficeName?.Trim(),
                            LgaID = v.LgaId,
                            LgaName = v.LgaName
                        }
                    );

                    // A null AgentUtin is looked up as "~" because Dictionary rejects null keys.
                    // An unmatched row gets the headquarters Id and name, LgaId "0" and
                    // "Unspecified LGA". Balance is TotalAmount minus AmountPaid, so 500 and 200
                    // give 300.
                    var assessments = qAssessment.Result.Select(a => new AssessmentDetailDto
                    {
                        RevenueOfficeId = revenueOffices.ContainsKey(a.AgentUtin ?? "~") ? revenueOffices[a.AgentUtin ?? "~"].Id : (int?)headquarterRevenuneOfficeId,            // Directly project RevenueOfficeId
                        RevenueOfficeName = revenueOffices.ContainsKey(a.AgentUtin ?? "~") ? revenueOffices[a.AgentUtin ?? "~"].Name ?? headquaterName : headquaterName, // Directly project RevenueOfficeName
                        LgaId = revenueOffices.ContainsKey(a.AgentUtin ?? "~") ? revenueOffices[a.AgentUtin ?? "~"].LgaID : "0",                               // Directly project LgaId
                        LgaName = revenueOffices.ContainsKey(a.AgentUtin ?? "~") ? revenueOffices[a.AgentUtin ?? "~"].LgaName : "Unspecified LGA",             // Directly project LgaName
                        AgentUtin = a.AgentUtin,   // Direct projection
                        PayerName = a.PayerName,   // Direct projection
                        Amount = a.TotalAmount,      // Direct projection
                        AgencyName = a.AgencyName,                   // Direct projection
                        AgencyCode = a.AgencyCode,                   // Direct projection
                        AmountPaid = a.AmountPaid,                   // Direct projection
                        AssessmentBalance = a.TotalAmount - a.AmountPaid,          // Direct projection
                        AssessmentRefNo = a.AssessmentRefNo,                  // Direct projection
                        DateCreated = a.DateCreated,                        // Direct projection
                        RevenueCode = a.RevenueCode,                   // Direct projection
                        RevenueName = a.RevenueName,                 // Direct projection
                        AssessmentID = a.Id.Value
                    }).ToList();

                    return assessments;
                }
                else
                {
                    // FilterCacheResult applies both filters to the cached list in memory.
                    return FilterCacheResult(g.AsQueryable(), filter, taxPayerArchiveFilter).ToList();
                }

            }
            else
            {
                // FilterTableCacheResult does the filtering. The projection copies stored values,
                // including the stored balance, and turns Id into AssessmentID.
                var cR = await FilterTableCacheResult(filter, taxPayerArchiveFilter);
                return cR
                    .Select(e => new AssessmentDetailDto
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
                        DateCreated= e.DateCreated,
                        RevenueCode = e.RevenueCode,
                        RevenueName = e.RevenueName,
                        AssessmentID= e.Id.Value,                    
                    }).ToList();
            }
        }
    }
}
