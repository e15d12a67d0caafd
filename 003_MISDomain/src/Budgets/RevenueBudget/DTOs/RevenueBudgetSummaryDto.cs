/*
 * Plain data shapes for revenue budget reports, covering agency and revenue totals, monthly and
 * yearly amounts, and trend series. Only RevenueBudgetSummaryDto computes anything, and its two
 * read-only values derive from the two totals set on it. Every other class carries values filled
 * in by whoever builds it, including the Variance fields, which are not kept in step with their
 * amounts.
 */
namespace MIS.Domain.Budgets.RevenueBudget.DTOs
{
    public class RevenueBudgetSummaryDto
    {
        public decimal TotalBudgetedRevenue { get; set; }
        public decimal TotalActualRevenue { get; set; }

        /// <summary>
        /// This is the percentage of budget achieved. A zero budget yields 0 instead of throwing
        /// DivideByZeroException. For example, budget 200 and actual 150 give 150 / 200 * 100 = 75,
        /// while budget 0 gives 0 whatever the actual.
        /// </summary>
        public decimal BudgetUtilization => TotalBudgetedRevenue == 0 ? 0 : (TotalActualRevenue / TotalBudgetedRevenue) * 100;

        /// <summary>
        /// Positive when actual revenue falls short of budget (200 - 150 = 50) and negative when it
        /// exceeds it.
        /// </summary>
        public decimal Variance => TotalBudgetedRevenue - TotalActualRevenue;
    }

    public class RevenueBudgetDetailDto
    {
        public string AgencyCode { get; set; }
        public string FiscalYear { get; set; }
        public string AgencyName { get; set; }
        public decimal ProjectedRevenue { get; set; }
        public decimal ActualRevenue { get; set; }
        /// <summary>
        /// Supplied by the caller, not derived from ProjectedRevenue and ActualRevenue.
        /// </summary>
        public decimal Variance { get; set; }
    }

    public class RevenueBudgetDetailByAgencyDto
    {
        public string AgencyCode { get; set; }
        public string RevenueCode { get; set; }
        public string RevenueName { get; set; }
        public decimal ProjectedRevenue { get; set; }
        public decimal ActualRevenue { get; set; }
        public decimal Variance { get; set; }
    }

    public class RevenueBudgetsDto
    {
        public string AgencyCode { get; set; }
        public string RevenueCode { get; set; }
        public string RevenueName { get; set; }
        public decimal ProjectedRevenue { get; set; }
        public decimal ActualRevenue { get; set; }
    }

    public class MonthlyRevenueBudgetByRevenueDto
    {
        public string RevenueName { get; set; }
        public string RevenueCode { get; set; }
        public string Month { get; set; }
        public decimal ProjectedRevenue { get; set; }
        public decimal ActualRevenue { get; set; }
    }

    public class RevenueTrendDto
    {
        public IEnumerable<RevenueTrendData> TrendData { get; set; }
    }

    /// <summary>
    /// Shares its name with RevenueTrendData in the TaxOffice namespace, so code that imports both
    /// namespaces must qualify the name.
    /// </summary>
    public class RevenueTrendData
    {
        public string Month { get; set; }
        public decimal Revenue { get; set; }
    }

        /// <summary>
        /// Two separate lists, budgeted and actual, each holding entries tagged with a year and a
        /// month name.
        /// </summary>
        public class ActualBudgetedRevenueMonthlyResponse
        {
            public List<MonthlyRevenue> BudgetedRevenue { get; set; }
            public List<MonthlyRevenue> ActualRevenue { get; set; }
        }

    public class MonthlyRevenue
        {
            public int? Year { get; set; }
            public string Month { get; set; }
            public decimal Amount { get; set; }
        }

    public class MonthlyAgencyRevenue
    {
        public string? AgencyCode { get; set; }
        public string? AgencyName { get; set; }
        public int? Year { get; set; }
        public string Month { get; set; }
        public decimal Amount { get; set; }
    }




    public class YearlyData
    {
        public string Year { get; set; }
        public decimal Amount { get; set; }
        public int Count { get; set; }
    }

    public class RevenueBudgetDTO
    {
        public string FiscalYear { get; set; }
        public decimal ProjectedRevenue { get; set; }
        /// <summary>
        /// Defaults to 0, so an object built without an actual reports zero rather than needing a
        /// value.
        /// </summary>
        public decimal ActualRevenue { get; set; } = 0;
    }

    public class ActualBudgetedRevenueYearlyResponse
    {
        public List<YearlyRevenue> BudgetedRevenue { get; set; }
        public List<YearlyRevenue> ActualRevenue { get; set; }
    }

    public class YearlyRevenue
    {
        public string Year { get; set; }
        public decimal Amount { get; set; }
    }

}
