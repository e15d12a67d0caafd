/*
 * SummaryData keeps an amount and a count for each of three return kinds. It derives the overall
 * total and count from them on every read. TaxOfficeTaxReturnSummaryDto holds one office's amount
 * and count for a year.
 */
namespace MIS.Domain.TaxReturns
{
    public class SummaryData
    {
        public decimal FilingComplianceRate { get; set; }
        /// <summary>
        /// Recomputed on each read, so it follows later changes to its parts. For example, parts of
        /// 100, 50 and 25 read as 175.
        /// </summary>
        public decimal TotalTaxAmount => PAYETaxReturnAmount + WHTReturnAmount + DAReturnAmount;
        public int TotalReturnsFiled => PAYETaxReturnCount + WHTReturnCount + DAReturnCount;
        public decimal PAYETaxReturnAmount { get; set; }
        public int PAYETaxReturnCount { get; set; }
        public decimal WHTReturnAmount { get; set; }
        public int WHTReturnCount { get; set; }
        public decimal DAReturnAmount { get; set; }
        public int DAReturnCount { get; set; }
    }


    public class TaxOfficeTaxReturnSummaryDto
    {
        public int? TaxOfficeId { get; set; }
        public string TaxOfficeName { get; set; }
        public int? TaxYear { get; set; }
        public decimal TaxOfficeReturnsAmount { get; set; }
        public int TaxOfficeReturnsCount { get; set; }
    }
}
