/*
 * Holds one approved monthly revenue projection split by revenue office as well as by agency,
 * fiscal year, month and revenue code, along with that month's distribution ratio. The constructor
 * sets every value, and the private setters keep them fixed afterwards; the variance is derived on
 * each read.
 */
using MIS.Domain.Abstractions;

namespace MIS.Domain.Budgets.TaxOffice
{
    public class RevenueBudgetTaxOfficeMonthly : Entity<MonthlyTaxOfficeBudgetId>
    {

        public string AgencyCode { get; private set; }
        public string RevenueOfficeCode { get; private set; }
        public string FiscalYear { get; private set; }
        public string Month { get; private set; }
        public string RevenueCode { get; private set; }
        public decimal ProjectedRevenue { get; private set; }
        public decimal? ActualRevenue { get; private set; }
        /// <summary>
        /// A null actual counts as 0. Projected 300 with no actual gives 300, and an actual of 250
        /// gives 50.
        /// </summary>
        public decimal RevenueVariance => ProjectedRevenue - ActualRevenue.GetValueOrDefault();

        public decimal BudgetDistributionRatio { get; private set; }
        public DateTime DateApproved { get; private set; }
        public string MerchantCode { get; private set; }



        /// <summary>
        /// The office code, actual revenue and merchant code are optional and default to null.
        /// Positional callers must note that this order differs from RevenueBudgetMonthly, where
        /// actualRevenue comes before the ratio.
        /// </summary>
        public RevenueBudgetTaxOfficeMonthly(MonthlyTaxOfficeBudgetId id, string agencyCode,  string fiscalYear, string month,  string revenueCode,  decimal projectedRevenue, decimal budgetDistributionRatio,  DateTime dateApproved, string revenueOfficeCode = null, decimal? actualRevenue = null, string merchantCode = null) : base(id)
        {
            AgencyCode = agencyCode;
            FiscalYear = fiscalYear;
            Month = month;
            ProjectedRevenue = projectedRevenue;
            BudgetDistributionRatio = budgetDistributionRatio;
            DateApproved = dateApproved;

            RevenueOfficeCode = revenueOfficeCode;
            ActualRevenue = actualRevenue;
            MerchantCode = merchantCode;
            RevenueCode = revenueCode;
        }

        public RevenueBudgetTaxOfficeMonthly()
        {
        }
    }
}
