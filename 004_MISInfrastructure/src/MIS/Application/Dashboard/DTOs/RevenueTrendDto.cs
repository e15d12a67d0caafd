/*
 * One month's revenue point, with Month holding a short name such as "Jan";
 * GetOtherAgenciesAnalyticsTabAsync sets only Month and Revenue, leaving the rest default.
 */
namespace MIS.Application.Dashboard.DTOs
{
    public class RevenueTrendDto
    {
        public required string Month { get; set; }
        public decimal Revenue { get; set; }
        public string AgencyCode { get; set; }
        public string AgencyName { get; set; }
        public int TaxYear { get; set; }
        public int TaxMonth { get; set; }
        public decimal RevenueCollected { get; set; }
        public int NumberOfTransactions { get; set; }
    }
}
