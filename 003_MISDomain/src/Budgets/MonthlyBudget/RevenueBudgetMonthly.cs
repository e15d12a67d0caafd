/*
 * Holds one approved monthly revenue projection for an agency, fiscal year, month and revenue
 * code, with an optional actual amount and a distribution ratio. The constructor sets every value,
 * and the private setters keep them fixed afterwards. The one derived value, the variance, is
 * recomputed on each read from the stored projection and actual.
 */
using MIS.Domain.Abstractions;

namespace MIS.Domain.Budgets.MonthlyBudget
{
    public class RevenueBudgetMonthly : Entity<MonthlyBudgetId>
    {
        public string AgencyCode { get; private set; }

        public string FiscalYear { get; private set; }

        public string Month { get; private set; }

        public string RevenueCode { get; private set; }

        public decimal ProjectedRevenue { get; private set; }  

        public decimal? ActualRevenue { get; private set; }

        /// <summary>
        /// Computed on every read and never stored, so it always reflects the current
        /// ProjectedRevenue and ActualRevenue.
        /// </summary>
        public decimal RevenueVariance => CalculateRevenueVariance();

        public decimal BudgetDistributionRatio { get; private set; }

        public DateTime DateApproved { get; private set; }

        public string MerchantCode { get; private set; }

        private decimal CalculateRevenueVariance()
        {
            // A missing actual counts as zero, so a month with no recorded revenue reports the
            // whole projection as variance. For example, projected 500 with a null actual gives
            // 500, and projected 500 with an actual of 620 gives -120.
            return ProjectedRevenue - (ActualRevenue ?? 0);
        }

        /// <summary>
        /// Positional callers must follow this parameter order, where actualRevenue comes before
        /// budgetDistributionRatio and merchantCode is last; no argument is checked.
        /// </summary>
        public RevenueBudgetMonthly(MonthlyBudgetId monthlyBudgetId, string agencyCode, string fiscalYear, string month, string revenueCode, decimal projectedRevenue, decimal? actualRevenue, decimal budgetDistributionRatio, DateTime dateApproved, string merchantCode) : base(monthlyBudgetId)
        {
            AgencyCode = agencyCode;
            FiscalYear = fiscalYear;
            Month = month;
            ProjectedRevenue = projectedRevenue;
            ActualRevenue = actualRevenue;
            BudgetDistributionRatio = budgetDistributionRatio;
            DateApproved = dateApproved;
            MerchantCode = merchantCode;
            RevenueCode = revenueCode;
        }
        /// <summary>
        /// Leaves every property at its default: strings null, amounts 0 and DateApproved at
        /// DateTime.MinValue.
        /// </summary>
        public RevenueBudgetMonthly()
        {
        }
    }
}
