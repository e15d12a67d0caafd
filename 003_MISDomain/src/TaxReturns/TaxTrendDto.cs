/*
 * Holds label, amount and count arrays; nothing keeps their lengths equal.
 */
namespace MIS.Domain.TaxReturns
{
    public class TaxTrendDto
    {
        public string[] Labels { get; set; }
        public decimal[] Data { get; set; }
        public int[] CountData { get; set; }
    }

}
