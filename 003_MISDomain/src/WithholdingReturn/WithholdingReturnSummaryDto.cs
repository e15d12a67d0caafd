/*
 * Holds contract, withheld, expected and paid totals with a transaction count, keyed by office and
 * return type. Every member is nullable.
 */
namespace MIS.Domain.WithholdingReturn
{
    public class WithholdingReturnSummaryDto
    {
        public int? RevenueOfficeId { get; set; }

        public string? TypeOfReturn { get; set; }
        public decimal? TotalContractSum { get; set; }
        public decimal? TotalAmountWithHeld { get; set; }
        public decimal? TotalExpectedAmountWithHeld { get; set; }
        public decimal? TotalAmountPaid { get; set; }
        public int? TransactionCount { get; set; }

    }
}
