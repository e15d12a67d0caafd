/*
 * Same shape as RevenueDetail but keyed by revenue code and name instead of revenue office.
 * Variance and Percentage are supplied rather than computed.
 */
namespace MIS.Domain.Budgets.TaxOffice
{
    public class RevenueDetailByRevenue
    {
        public string RevenueCode { get; set; }
        public string Revenue { get; set; }
        public decimal BudgetedAmount { get; set; }
        public decimal ActualRevenue { get; set; }
        public decimal Variance { get; set; }
        public string Percentage { get; set; }
    }
}
