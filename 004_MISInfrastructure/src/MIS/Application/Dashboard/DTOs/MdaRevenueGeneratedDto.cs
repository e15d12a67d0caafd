/*
 * Carries one agency's revenue figure; GetOtherAgenciesAnalyticsTabAsync sets only MDA and
 * Revenue, leaving the other fields at defaults.
 */
namespace MIS.Application.Dashboard.DTOs
{
    public class MdaRevenueGeneratedDto
    {
        public required string MDA { get; set; }
        public decimal Revenue { get; set; }
        public string AgencyCode { get; set; }
        public string AgencyName { get; set; }
        public int Month { get; set; }
        public decimal TotalAmountPaid { get; set; }
    }
}
