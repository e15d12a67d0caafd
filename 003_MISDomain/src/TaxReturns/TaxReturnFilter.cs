/*
 * Query criteria for tax returns. Every property is nullable, so a criterion the caller leaves out
 * stays null.
 */
namespace MIS.Domain.TaxReturns
{
    public class TaxReturnFilter
    {
        public string? TaxPayerID { get; set; }

        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }

        public string? TaxAgentUtin { get; set; }

        /// <summary>
        /// Unlike WTHFilter, nothing here replaces a null array with an empty one.
        /// </summary>
        public string[]? AgencyCodes { get; set; }

        public string? TaxType { get; set; }
        public DateTime? LastDate { get; set; }
        public long? LastAnnualId { get; set; }

        public long? LastMonthlyId { get; set; }

        public int? RevenueOfficeId { get; set; }
        public int? TaxYear { get; set; }
    }
}
