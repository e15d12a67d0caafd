/*
 * Totals for a collections summary: amount, count, number of payment types and an optional budget
 * total.
 */
namespace MIS.Domain.Collections.Collection.DTOs
{
    public class CollectionsSummaryDto
    {
        public decimal TotalCollections { get; set; }
        public int TotalCollectionCount { get; set; }
        public int PaymentTypeCount { get; set; }
        public decimal? TotalBudgetAmount { get; set; }

    }
}
