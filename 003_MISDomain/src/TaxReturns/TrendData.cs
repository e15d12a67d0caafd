/*
 * One trend point: nullable year, month as text, and amount.
 */
namespace MIS.Domain.TaxReturns
{
    public class TrendData
    {
        public int? Year { get; set; }
        public string Month { get; set; }
        public decimal Amount { get; set; }
    }
}
