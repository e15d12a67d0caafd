/*
 * Two flat data shapes with public setters and no logic. CombinedTaxReturns carries one return row
 * with its revenue office, agency, payer, agent and period details. TaxAgentSummaryDto carries a
 * tax agent's totals and a row count for a year and office.
 */
namespace MIS.Domain.TaxReturns
{
    public class CombinedTaxReturns
    {

        public CombinedTaxReturns() { }
        public int? RevenueOfficeId { get; set; }
        public string? RevenueOfficeName { get; set; }
        public string? AgencyCode { get; set; }
        public string? AgencyName { get; set; }
        public string? TaxType { get; set; }
        public string? TaxPayerID { get; set; }
        public string? TaxPayerName { get; set; }

        /// <summary>
        /// Non-nullable, so it reads 0 when never set, unlike the nullable ids around it.
        /// </summary>
        public int InstitutionID { get; set; }

        public string? TaxAgentUtin { get; set; }

        public string TaxAgentReferenceNumber { get; set; }

        public int? TaxYear { get; set; }

        public int? PeriodId { get; set; }

        public DateTime? CreatedOn { get; set; }
        public int? ReturnType { get; set; }
        public int? FiscalPeriodPeriodId { get; set; }

        public string? ClassOfEmployee { get; set; }

        public bool? WorkedOn { get; set; }

        /// <summary>
        /// Non-nullable, so an unset value reads as false.
        /// </summary>
        public bool IsDeleted { get; set; }
        public decimal? TotalTax { get; set; }

        public decimal? TotalTaxPayable { get; set; }

        // Optional fields from the employer tables
        public long? EmployeeAnnualReturnsId { get; set; }

        public long? EmployerMonthlyReturnsId { get; set; }

    }

    public class TaxAgentSummaryDto
    {
        public int? RevenueOfficeId { get; set; }
        public string? RevenueOfficeName { get; set; }
        public string? TaxType { get; set; }
        public string TaxAgentUtin { get; set; }
        public string TaxAgentName { get; set; }
        public int? TaxYear { get; set; }
        public decimal? TotalTax { get; set; }
        public decimal? TotalTaxPayable { get; set; }
        /// <summary>
        /// Defaults to 0 when not set.
        /// </summary>
        public int Count { get; set; }
    }
}
