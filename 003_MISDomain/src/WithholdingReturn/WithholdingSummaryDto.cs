/*
 * Three small shapes: an overall count, amount and compliance rate; a per-type withheld total and
 * count; and one payment date with its amount. Non-nullable numbers read 0 when unset.
 */
namespace MIS.Domain.WithholdingReturn
{
    public class WithholdingSummaryDto
    {
        public int TotalWithholdingCount { get; set; }
        public decimal TotalWithholdingAmount { get; set; }
        public decimal ComplianceRate { get; set; }
    }

    public class WithholdingCategoryDto
    {
        public string TypeOfReturn { get; set; }
        public decimal TotalAmountWithHeld { get; set; }
        public int TotalCount { get; set; }
    }

    public class PaymentHistoryDto
    {
        public DateTime PaymentDate { get; set; }
        public decimal AmountPaid { get; set; }
    }
}
