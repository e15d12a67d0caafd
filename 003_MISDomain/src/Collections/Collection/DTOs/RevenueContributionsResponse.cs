/*
 * Lists an amount per category; Contributions starts as an empty list rather than null.
 */
namespace MIS.Domain.Collections.Collection.DTOs
{
    public class RevenueContributionsResponse
    {
        public List<RevenueContribution> Contributions { get; set; } = [];
    }

    public class RevenueContribution
    {
        public string Category { get; set; } = null!;

        public decimal Amount { get; set; }
    }
}
