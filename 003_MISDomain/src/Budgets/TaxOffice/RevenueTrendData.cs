/*
 * Trend series for a chart, holding the labels, budgeted amounts and actual amounts in separate
 * arrays.
 */
namespace MIS.Domain.Budgets.TaxOffice
{
    public class RevenueTrendData
    {
        public string[] Labels { get; set; }
        public decimal[] BudgetedRevenue { get; set; }
        public decimal[] ActualRevenue { get; set; }
    }
}
