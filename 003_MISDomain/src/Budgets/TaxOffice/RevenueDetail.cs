/*
 * One row of budget against actual for a revenue office. Variance is supplied rather than
 * computed, and Percentage is text formatted by whoever fills it.
 */
namespace MIS.Domain.Budgets.TaxOffice
{
    public class RevenueDetail
    {
        public string RevenueOfficeCode { get; set; }
        public string RevenueOffice { get; set; }
        public decimal BudgetedAmount { get; set; }
        public decimal ActualRevenue { get; set; }
        public decimal Variance { get; set; }
        public string Percentage { get; set; }
    }
}
