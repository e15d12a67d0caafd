/*
 * Builds one detail row per assessment, tagged with its agent's revenue office. All assessments
 * are loaded with an empty filter, their agent UTINs go to the payer service for taxpayer archive
 * records, and those records become an office lookup read by the projection.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MIS.Domain.Assessments.Assessment;
using MIS.Domain.Assessments.Assessment.DTOs;
using Microsoft.EntityFrameworkCore;
using MIS.Domain.Collections.Collection;
using System.Collections.Generic;
using MIS.Domain.CacheDBStrategy.Assessments;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;

namespace MIS.Infrastructure.Repositories
{
    internal partial class AssessmentRepository : MIS.Domain.Assessments.Assessment.IAssessmentRepository
    {
        public async Task<List<AssessmentDetailDto>> Jan()
        {
                // The task is not awaited; each Result read below blocks until it completes.
                var res = GetFiterableAllAsync(new AssessmentFilter());
                // The set removes repeated UTINs before the archive query.
                var agentUtins = res.Result.Select(a => a.AgentUtin).ToHashSet();
                var data = await _payerService.GetRelevantTaxPayersArchivesAsync(new TaxPayerArchiveFilter { AgentUtins = agentUtins });
                // Records without an office name are skipped; ToDictionary throws if two kept
                // records share an Id.
                var revenueOffices = data.Where(x => !String.IsNullOrEmpty(x.RevenueOfficeName)).ToDictionary(k=>k.Id.Value, v=>new MyOffice
                {
                    Id = v.RevenueOfficeId,
                    Name = v.RevenueOfficeName?.Trim()
                });
                // "~" keeps a null AgentUtin out of ContainsKey, which throws on null; unmatched
                // agents get the headquarter values, and a balance is TotalAmount minus
                // AmountPaid, e.g. 500 - 200 = 300.
                return res.Result.Select(a => new AssessmentDetailDto
                {
                    RevenueOfficeId = revenueOffices.ContainsKey(a.AgentUtin ?? "~") ? revenueOffices[a.AgentUtin ?? "~"].Id : (int?)headquarterRevenuneOfficeId,
                    RevenueOfficeName = revenueOffices.ContainsKey(a.AgentUtin ?? "~") ? revenueOffices[a.AgentUtin ?? "~"].Name ?? headquaterName : headquaterName,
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
                    RevenueName = a.RevenueName,
                }).ToList();
        }
    }
}
