/*
 * A flat, mutable copy of one assessment keyed by AssessmentID, with its revenue office, payer,
 * revenue, agency, LGA and amount details. Unlike the budget entities, every property has a public
 * setter, so an instance can be filled through the constructor or property by property after the
 * parameterless constructor. Amounts are nullable, and nothing here ties Amount, AmountPaid and
 * AssessmentBalance together.
 */
using MIS.Domain.Abstractions;
using MIS.Domain.Assessments.Assessment;

namespace MIS.Domain.CacheDBStrategy.Assessments
{
    public class AssessmentCache : Entity<AssessmentID>
    {
        
        /// <summary>
        /// Copies each argument to its property one for one with no checks; nothing is validated or
        /// computed.
        /// </summary>
        public AssessmentCache(AssessmentID assessmentId, string assessmentRefNo, int? revenueOfficeId, string revenueOfficeName, string agentUtin, string? payerName, string revenueCode, string revenueName, string agencyCode, string? agencyName, decimal? amount, DateTime? dateCreated, decimal? amountPaid, decimal? assessmentBalance, string lgaId, string lgaName) : base(assessmentId)
        {
            AssessmentRefNo = assessmentRefNo;
            RevenueOfficeId = revenueOfficeId;
            RevenueOfficeName = revenueOfficeName;
            AgentUtin = agentUtin;
            PayerName = payerName;
            RevenueCode = revenueCode;
            RevenueName = revenueName;
            AgencyCode = agencyCode;
            AgencyName = agencyName;
            Amount = amount;
            DateCreated = dateCreated;
            AmountPaid = amountPaid;
            AssessmentBalance = assessmentBalance;
            LgaId = lgaId;
            LgaName = lgaName;
        }

        /// <summary>
        /// Leaves every property at its default, so strings and nullable values are null.
        /// </summary>
        public AssessmentCache()
        {
        }

        public string LgaId { get; set; }
        public string LgaName { get; set; }
        public string AssessmentRefNo { get; set; }
        /// <summary>
        /// A nullable int here, whereas CollectionReportCache stores RevenueOfficeId as a string,
        /// so matching records across the two needs a conversion.
        /// </summary>
        public int? RevenueOfficeId { get; set; }
        public string? RevenueOfficeName { get; set; }
        public string AgentUtin { get; set; }
        public string? PayerName { get; set; }
        public string? RevenueCode { get; set; }
        public string? RevenueName { get; set; }
        public string? AgencyCode { get; set; }
        public string? AgencyName { get; set; }
        public decimal? Amount { get; set; }
        public DateTime? DateCreated { get; set; }
        public decimal? AmountPaid { get; set; }
        public decimal? AssessmentBalance { get; set; }
    }
}
