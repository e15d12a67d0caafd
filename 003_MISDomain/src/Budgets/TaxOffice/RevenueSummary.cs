/*
 * Report totals with utilization held as text and variance supplied; unlike
 * RevenueBudgetSummaryDto, nothing here is derived.
 */
namespace MIS.Domain.Budgets.TaxOffice
{
    public class RevenueSummary
    {
        public decimal TotalBudgetedRevenue { get; set; }
        public decimal TotalActualRevenue { get; set; }
        public string BudgetUtilization { get; set; }
        public decimal Variance { get; set; }
    }
}
