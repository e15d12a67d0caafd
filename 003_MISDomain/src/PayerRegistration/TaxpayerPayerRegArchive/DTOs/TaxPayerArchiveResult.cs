/*
 * Describes one archived taxpayer row returned by a query, giving the revenue office and the LGA
 * by both id and name.
 */
using System;

namespace MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive.DTOs
{
    public class TaxPayerArchiveResult
    {
     
        /// <summary>
        /// PayerTIN reads through this property, so it is null whenever Id is null.
        /// </summary>
        public UTIN Id { get; set; }

        /// <summary>
        /// The payer's UTIN as text.
        /// </summary>
        public string? PayerTIN => Id?.Value;

        public int? RevenueOfficeId { get; set; }
        public string RevenueOfficeName { get; set; }
        public string TaxPayerType { get; set; }
        public string LgaId { get; set; }
        public string LgaName { get; set; }
        public DateTime? DateCreated { get; set; }
    }
}
