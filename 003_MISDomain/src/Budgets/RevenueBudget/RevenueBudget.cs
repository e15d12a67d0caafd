/*
 * Holds an agency's yearly revenue projection for one revenue code and merchant, with an optional
 * actual amount and approval date. The constructor sets every value, and the private setters keep
 * them fixed afterwards; the variance is derived on each read.
 */
using MIS.Domain.Abstractions;

namespace MIS.Domain.Budgets.RevenueBudget
{
    public class RevenueBudget : Entity<RevenueBudgetId>
    {
        public string MerchantCode { get; private set; }

        public string AgencyCode { get; private set; }

        public string RevenueCode { get; private set; }

        public string RevenueName { get; private set; }

        public int FiscalYear { get; private set; }

        public decimal ProjectedRevenue { get; private set; }

        public decimal? ActualRevenue { get; private set; }

        /// <summary>
        /// GetValueOrDefault turns a missing actual into 0. Projected 1,000 with no actual gives a
        /// variance of 1,000, and an actual of 1,200 gives -200.
        /// </summary>
        public decimal RevenueVariance => ProjectedRevenue - ActualRevenue.GetValueOrDefault();

        public DateTime? DateApproved { get; private set; }

        /// <summary>
        /// Only the id through projectedRevenue are required; actualRevenue and dateApproved
        /// default to null when omitted.
        /// </summary>
        public RevenueBudget(RevenueBudgetId id, string merchantCode, string agencyCode, string revenueCode, string revenueName, int fiscalYear, decimal projectedRevenue, decimal? actualRevenue = null, DateTime? dateApproved = null) : base(id)
        {
            MerchantCode = merchantCode;
            AgencyCode = agencyCode;
            RevenueCode = revenueCode;
            RevenueName = revenueName;
            FiscalYear = fiscalYear;
            ProjectedRevenue = projectedRevenue;
            ActualRevenue = actualRevenue;
            DateApproved = dateApproved;
        }

        public RevenueBudget()
        {
        }
    }
}
