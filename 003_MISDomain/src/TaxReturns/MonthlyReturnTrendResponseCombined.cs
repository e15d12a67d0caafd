/*
 * Groups three TrendData series in one response; each list is null until assigned.
 */
namespace MIS.Domain.TaxReturns
{
    public class MonthlyReturnTrendResponseCombined
    {
        public List<TrendData> PAYETrend { get; set; }
        public List<TrendData> WithHoldingTrend { get; set; }
        public List<TrendData> DATrend { get; set; }
    }
}
