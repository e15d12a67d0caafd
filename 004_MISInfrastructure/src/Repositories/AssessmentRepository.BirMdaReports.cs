using MIS.Domain.Assessments.Assessment;
using MIS.Domain.Assessments.Assessment.DTOs;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive;
using MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs;
using MIS.Infrastructure.Helpers;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MIS.Infrastructure.Repositories
{
    internal partial class AssessmentRepository : IAssessmentRepository
    {
        /// <summary>
        /// Builds the assessment rows that every report in this class is computed from, ordered by
        /// assessment date. Location filters act on the taxpayer archive first, then the assessment
        /// filters (dates, agency codes, payer) narrow the result.
        /// </summary>
        public async Task<IEnumerable<AssessmentDetailDto>> AssessmentsAsync
            (TaxPayerArchiveFilter filter, AssessmentFilter filter2)
            => await FilterAsync(filter2, filter);
#if OTHER_VERSION // this body reads sets and extensions of another model (AssessmentLegacies, FilterTaxpayerAgencyLocations)
        {
            //Get list of taxpayers
            var taxpayers = await _appDbContext.TaxPayerPayerRegArchives.FilterTaxpayerAgencyLocations(dto => new MyOffice
            {
                Id = dto.RevenueOfficeId,
                Name = dto.RevenueOfficeName,
                LgaID = dto.LGAID,
                LgaName = dto.LGAName,

            }, taxPayerArchiveFilter);

            var assessmentsData = taxpayers.ApplyAssessmentFilters(filter);

            // ToList runs the filtered query here, so the ids are a fixed in-memory list and the
            // legacy lookup below is sent to the database as an IN list of these ids.
            var assessmentIds = assessmentsData.Select(a => a.Id).ToList();

            //Get list of Legacy assessments
            var assessmentLegacyIds = _appDbContext.AssessmentLegacies.Where(l => assessmentIds.Contains(l.AssessmentId)).Select(l => l.AssessmentId);



            // The projection copies the row fields. Only SuspenseType and IsSuspense are set here
            // rather than copied.
            var assessmentResult = assessmentsData.Select(x => new AssessmentDetailDto
            {
                Id = x.Id,
                AgencyCode = x.AgencyCode,
                AgentUtin = x.AgentUtin,
                Amount = x.Amount,
                AssessmentDate = x.AssessmentDate,
                AssessmentNumber = x.AssessmentNumber,
                AssessmentTypeId = x.AssessmentTypeId,
                ChequeNumber = x.ChequeNumber,
                ChequeStatusId = x.ChequeStatusId,
                CollectionChannelId = x.CollectionChannelId,
                Commission = x.Commission,
                CreatedBy = x.CreatedBy,
                CurrentOwnerId = x.CurrentOwnerId,
                IssuedBy = x.IssuedBy,
                IssuedOfficeId = x.IssuedOfficeId,
                NetAmount = x.NetAmount,
                PaymentDate = x.PaymentDate,
                PaymentMethodId = x.PaymentMethodId,
                ExpiredDate = x.ExpiredDate,
                PayerId = x.PayerId,
                PayerName = x.PayerName,
                PayerUtin = x.PayerUtin,
                RevenueOffice = x.RevenueOffice,
                RevenueOfficeId = x.RevenueOfficeId,
                RevenueOfficeName = x.RevenueOfficeName,
                PaymentDue = x.PaymentDue,
                Revenue = x.Revenue,
                Revenuetype = x.Revenuetype,
                RevenueTypeGroup = x.RevenueTypeGroup,
                Sno = x.Sno,
                Status = x.Status,
                StatusDescription = x.StatusDescription,
                StatusName = x.StatusName,
                TotalAssessmentCount = x.TotalAssessmentCount,
                TotalAssessmentPaidCount = x.TotalAssessmentPaidCount,
                TotalAssessmentUnpaidCount = x.TotalAssessmentUnpaidCount,
                TotalAssessmentDebtOutCollectionCount = x.TotalAssessmentDebtOutCollectionCount,
                TotalAssessmentDebtInCollectionCount = x.TotalAssessmentDebtInCollectionCount,
                TotalAssessmentObjectionCount = x.TotalAssessmentObjectionCount,
                TotalAssessmentInADRCount = x.TotalAssessmentInADRCount,
                TotalPaymentAmount = x.TotalPaymentAmount,
                TotalPaymentCount = x.TotalPaymentCount,
                Year = x.Year,

                SuspenseType = SuspenseType.Regular,

                IsSuspense = assessmentLegacyIds.Any(id => id == x.Id)


            })
                 .OrderBy(a => a.AssessmentDate)
                 .ToList();



            return assessmentResult;
        }
#endif




        /// <summary>
        /// Central revenue board version: only assessments with the BIR agency code are included,
        /// and they are totalled per revenue office.
        /// </summary>
        public async Task<IEnumerable<AssessmentRevenueOfficeSummaryDto>> GetBIRAssessmentRevenueOfficeSummaryAsync(DateTime? dateFrom,
            DateTime? dateTo, string[] agencyCodes, string[] agencyLocations)
        {
            var directAssessmentRevenueCode = _appSettings.Value.DirectAssessementRevenueCode;
            var bir = _appSettings.Value.BIRCode;

            var taxPayerArchiveFilter = new TaxPayerArchiveFilter
            {
                AgencyLocations = agencyLocations
            };
            var filter = new AssessmentFilter
            {
                StartDate = dateFrom,
                EndDate = dateTo,
                AgencyCodes = new string[] { bir },
            };

            // Everything after this line runs in memory on the materialised list.
            var assessments = await AssessmentsAsync(taxPayerArchiveFilter, filter);


            // Rows with no revenue office form one group, reported as office 0.
            var summary = assessments.GroupBy(x => new
            {
                x.RevenueOfficeId
            })
                .Select(g =>
                new AssessmentRevenueOfficeSummaryDto
                {
                    RevenueOfficeId = g.Key.RevenueOfficeId ?? 0,
                    RevenueOfficeName = g.FirstOrDefault()!.RevenueOfficeName,
                    AssessmentTotalAmount = g.Sum(x => x.Amount ?? 0),
                    AssessmentTotalCount = g.Count(),
                });


            return (summary.ToList());

        }

        /// <summary>
        /// Other agencies version: the requested agency codes apply, and the BIR code is always
        /// excluded through NotAgencyCodes. The output shape and grouping are the same as in the
        /// BIR summary.
        /// </summary>
        public async Task<IEnumerable<AssessmentRevenueOfficeSummaryDto>> GetMDAAssessmentRevenueOfficeSummaryAsync(DateTime? dateFrom,
            DateTime? dateTo, string[] agencyCodes, string[] agencyLocations)

        {
            var bir = _appSettings.Value.BIRCode;

            var directAssessmentRevenueCode = _appSettings.Value.DirectAssessementRevenueCode;

            var taxPayerArchiveFilter = new TaxPayerArchiveFilter
            {
                AgencyLocations = agencyLocations
            };
            var filter = new AssessmentFilter
            {
                StartDate = dateFrom,
                EndDate = dateTo,
                AgencyCodes = agencyCodes,
                NotAgencyCodes = new string[] { bir }
            };

            var assessments = await AssessmentsAsync(taxPayerArchiveFilter, filter);


            var summary = assessments.GroupBy(x => new
            {
                x.RevenueOfficeId
            })
                .Select(g =>
                new AssessmentRevenueOfficeSummaryDto()
                {
                    RevenueOfficeId = g.Key.RevenueOfficeId ?? 0,
                    RevenueOfficeName = g.FirstOrDefault()!.RevenueOfficeName,
                    AssessmentTotalAmount = g.Sum(x => x.Amount ?? 0),
                    AssessmentTotalCount = g.Count(),
                });


            return (summary.ToList());
        }

        /// <summary>
        /// Per-payer breakdown for one revenue office in the BIR version. The office id narrows the
        /// taxpayer archive before the assessment filters run.
        /// </summary>
        public async Task<IEnumerable<AssessmentPayerDetailDto>> GetBIRAssessmentPayerDetailsByRevenueOfficeIdAsync(int revenueOfficeId, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations)
        {
            var directAssessmentRevenueCode = _appSettings.Value.DirectAssessementRevenueCode;
            var bir = _appSettings.Value.BIRCode;

            var taxPayerArchiveFilter = new TaxPayerArchiveFilter
            {
                AgencyLocations = agencyLocations,
                RevenueOfficeId = revenueOfficeId
            };
            var filter = new AssessmentFilter
            {
                StartDate = dateFrom,
                EndDate = dateTo,
                AgencyCodes = new string[] { bir },
            };
            var assessments = await AssessmentsAsync(taxPayerArchiveFilter, filter);

            // Groups by AgentUtin, so all assessments of one agent UTIN become one line. Payer
            // name and office come from the first assessment in the group.
            var summary = assessments.GroupBy(a => new
            {
                a.AgentUtin,
            })
                .Select(g => new AssessmentPayerDetailDto
                {
                    RevenueOfficeId = g.FirstOrDefault()!.RevenueOfficeId,
                    RevenueOfficeName = g.FirstOrDefault()!.RevenueOfficeName,
                    AgentUtin = g.Key.AgentUtin,
                    PayerName = g.FirstOrDefault()!.PayerName,
                    TotalAmount = g.Sum(a => a.Amount),
                    Count = g.Count()
                });

            // The grouping is deferred. It runs each time the caller enumerates the result, over
            // the list already loaded.
            return summary;
        }

        /// <summary>
        /// Other agencies version of the per-payer breakdown. The BIR code is excluded here, and a
        /// missing office id becomes 0.
        /// </summary>
        public async Task<IEnumerable<AssessmentPayerDetailDto>> GetMDAAssessmentPayerDetailsByRevenueOfficeIdAsync(int revenueOfficeId, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations)
        {
            var directAssessmentRevenueCode = _appSettings.Value.DirectAssessementRevenueCode;
            var bir = _appSettings.Value.BIRCode;

            var taxPayerArchiveFilter = new TaxPayerArchiveFilter
            {
                AgencyLocations = agencyLocations,
                RevenueOfficeId = revenueOfficeId
            };

            var filter = new AssessmentFilter
            {
                StartDate = dateFrom,
                EndDate = dateTo,
                AgencyCodes = agencyCodes,
                NotAgencyCodes = new string[] { bir }
            };
            var assessments = await AssessmentsAsync(taxPayerArchiveFilter, filter);

            var summary = assessments.GroupBy(a => new
            {
                a.AgentUtin,
            })
                .Select(g => new AssessmentPayerDetailDto
                {
                    RevenueOfficeId = g.FirstOrDefault()!.RevenueOfficeId ?? 0,
                    RevenueOfficeName = g.FirstOrDefault()!.RevenueOfficeName,
                    AgentUtin = g.Key.AgentUtin,
                    PayerName = g.FirstOrDefault()!.PayerName,
                    TotalAmount = g.Sum(a => a.Amount),
                    Count = g.Count()
                });

            return summary;
        }




        /// <summary>
        /// Lists the single assessments of one agent UTIN for the BIR version. The UTIN is applied
        /// twice: to the taxpayer archive as AgentUtin and to the assessments as PayerUtin. A row
        /// must match both to appear.
        /// </summary>
        public async Task<IEnumerable<AssessmentDetailDto>> GetBIRAssessmentDetailsByAgentUtinAsync(string agentUtin, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations)
        {

            var bir = _appSettings.Value.BIRCode;

            var taxPayerArchiveFilter = new TaxPayerArchiveFilter
            {
                AgencyLocations = agencyLocations,
                AgentUtin = agentUtin
            };

            var filter = new AssessmentFilter
            {
                StartDate = dateFrom,
                EndDate = dateTo,
                AgencyCodes = new string[] { bir },
                PayerUtin = new string[] { agentUtin }
            };

            var assessments = await AssessmentsAsync(taxPayerArchiveFilter, filter);


            return assessments.ToList();
        }

        /// <summary>
        /// Other agencies version of the per-UTIN listing. It uses the requested agency codes,
        /// excludes the BIR code, and uses the same UTIN on both filters.
        /// </summary>
        public async Task<IEnumerable<AssessmentDetailDto>> GetMDAAssessmentDetailsByAgentUtinAsync(string agentUtin, DateTime? dateFrom, DateTime? dateTo, string[] agencyCodes, string[] agencyLocations)
        {
            var directAssessmentRevenueCode = _appSettings.Value.DirectAssessementRevenueCode;
            var bir = _appSettings.Value.BIRCode;

            var taxPayerArchiveFilter = new TaxPayerArchiveFilter
            {
                AgencyLocations = agencyLocations,
                AgentUtin = agentUtin
            };

            var filter = new AssessmentFilter
            {
                StartDate = dateFrom,
                EndDate = dateTo,
                AgencyCodes = agencyCodes,
                PayerUtin = new string[] { agentUtin },
                NotAgencyCodes = new string[] { bir }
            };

            var assessments = await AssessmentsAsync(taxPayerArchiveFilter, filter);



            return assessments.ToList();
        }
        #region Private Methods
        /// <summary>
        /// Location shape passed to FilterTaxpayerAgencyLocations. Id and Name hold the revenue
        /// office, and LgaID and LgaName hold the local government area of an archive row.
        /// </summary>
        private class MyOffice()
        {
            public int? Id { get; set; }
            public string? Name { get; set; }
            public string? LgaID { get; set; }
            public string? LgaName { get; set; }
        }
        #endregion
    }
}
