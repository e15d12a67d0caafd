/*
 * Flat read model of one tax return, with its own TaxReturnId and optional annual or monthly
 * employer return ids. It adds revenue office, agency, payer, agent, period and LGA details. Apart
 * from those ids and the LGA fields, it has the same members as CombinedTaxReturns. There is no
 * logic, and every property has a public setter.
 */
namespace MIS.Domain.TaxReturns
{
    public class TaxReturnDto
    {
        /// <summary>
        /// Non-nullable, so it reads 0 when never assigned.
        /// </summary>
        public long TaxReturnId { get; set; }
        public long? EmployeeAnnualReturnsId { get; set; }
        public long? EmployerMonthlyReturnsId { get; set; }

        public int? RevenueOfficeId { get; set; }
        public string? RevenueOfficeName { get; set; }
        public string? AgencyCode { get; set; }
        public string? AgencyName { get; set; }
        public string? TaxType { get; set; }
        public string? TaxPayerID { get; set; }
        public string? TaxPayerName { get; set; }
        /// <summary>
        /// Reads 0 when unset, because it is a plain int.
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
        public bool IsDeleted { get; set; }
        public decimal? TotalTax { get; set; }
        public decimal? TotalTaxPayable { get; set; }
        /// <summary>
        /// Declared as a non-nullable string but has no initializer, so it is null until set, as is
        /// LgaName.
        /// </summary>
        public string LgaId { get; set; }
        public string LgaName { get; set; }
    }
}
