/*
 * Carries one report row: a revenue code and its agency, with the total amount and count grouped
 * under them.
 */
namespace MIS.Domain.Collections.Collection.DTOs
{
    public class CollectionByRevenueTypeReportDto
    {
        public string? RevenueCode { get; set; }
        public string? RevenueName { get; set; }
        public string? AgencyCode { get; set; }
        public string? AgencyName { get; set; }
        public decimal? TotalAmount { get; set; }
        public int? TotalCount { get; set; }
    }
}
