/*
 * Two row shapes for employer return listings, annual and monthly, each with a serial number,
 * payer and agent identity, and amounts. Neither class computes anything. TotalIncome, for
 * instance, is set directly and is not summed from the salary and allowance fields.
 */
namespace MIS.Domain.TaxReturns
{
    public class EmployerAnnualReturnSummaryDto
    {
        /// <summary>
        /// Plain int, so it is 0 unless whoever builds the list assigns it.
        /// </summary>
        public int SerialNumber { get; set; }
        public string? PayerUtin { get; set; }
        public string? Surname { get; set; }
        public string? OtherNames { get; set; }
        public string? TaxAgentUtin { get; set; }
        /// <summary>
        /// Kept as text, not as a number or a list of months.
        /// </summary>
        public string? Months { get; set; }
        public decimal? BasicSalary { get; set; }
        public decimal? HousingAllowance { get; set; }
        public decimal? TransportAllowance { get; set; }
        public decimal? OtherAllowances { get; set; }
        public decimal? TotalIncome { get; set; }
        public decimal? PensionContribution { get; set; }
        public decimal? NHF { get; set; }
        public decimal? TaxDeducted { get; set; }
        public decimal? TaxRemitted { get; set; }
    }

    public class EmployerMonthlyReturnSummaryDto
    {
        public int SerialNumber { get; set; }

        public string? PayerUtin { get; set; }
        public string? Surname { get; set; }
        public string? OtherNames { get; set; }

        public string? TaxAgentUtin { get; set; }

        /// <summary>
        /// These amount names match those on EmployerMonthlyReturnDetails, so values can be copied
        /// across field by field.
        /// </summary>
        public decimal? TotalMonthIncome { get; set; }
        public decimal? TotalDeductions { get; set; }
        public decimal? Reliefs { get; set; }
        public decimal? TaxDeducted { get; set; }
        public decimal? TaxPayable { get; set; }
        public decimal? NetTax { get; set; }
        public string? PeriodValue { get; set; }
        public int? TaxYear { get; set; }
        public int? MonthId { get; set; }

        public string? ClassOfEmployee { get; set; }
    }

}
