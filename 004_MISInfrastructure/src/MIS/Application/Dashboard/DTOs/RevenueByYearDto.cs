/*
 * One year's summed revenue; GetOtherAgenciesAnalyticsTabAsync fills only Year and Revenue,
 * leaving the agency, month, Amount and LastYear fields default.
 */
namespace MIS.Application.Dashboard.DTOs
{
    public class RevenueByYearDto
    {
        public int Year { get; set; }
        public decimal Revenue { get; set; }
        public string AgencyCode { get; set; }
        public string AgencyName { get; set; }
        public int Month { get; set; }
        public decimal Amount { get; set; }
        public decimal LastYear { get; set; }
    }
}
