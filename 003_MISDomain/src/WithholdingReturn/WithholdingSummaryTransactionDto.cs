/*
 * Holds an office's withholding amount and count for a withholding type; the amount and count read
 * 0 when unset.
 */
namespace MIS.Domain.WithholdingReturn
{
    public class WithholdingSummaryTransactionDto
    {
        public int? RevenueOfficeId { get; set; }
        public string? RevenueOfficeName { get; set; }
        public decimal WithholdingAmount { get; set; }
        public int WithholdingCount { get; set; }
        public string? WithholdingType { get; set; }
    }
}
