/*
 * Pairs a tax year with a decimal filing rate.
 */
namespace MIS.Domain.TaxReturns
{
    public class FilingRateDto
    {
        public int TaxYear { get; set; }
        public decimal FilingRate { get; set; }
    }
}
