/*
 * Holds a tax type with a nullable total and count.
 */
namespace MIS.Domain.TaxReturns
{

    public class TaxCategoryDto
    {
        public string? TaxType { get; set; }
        public decimal? TotalTax { get; set; }
        public int? Count { get; set; }
    }
}
