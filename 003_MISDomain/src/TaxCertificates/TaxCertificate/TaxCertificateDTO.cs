/*
 * Declares plain data carriers for tax certificates. TaxCertificateDTO mirrors the certificate
 * entity with public setters and mostly nullable values, so partial records can be carried.
 * TccInfo holds one year's income, tax, receipt number and certificate number.
 */
using System;

namespace MIS.Domain.TaxCertificates.TaxCertificate
{
    public class TaxCertificateDTO
    {
        public string TaxCertificateId { get; set; }

        public string TccNo { get; set; }

        public long TccId { get; set; }

        public int? MerchantId { get; set; }

        public string TaxPayerReferenceNumber { get; set; }

        public int? PeriodID { get; set; }

        public int? TaxYear { get; set; }

        /// <summary>
        /// Stored as it is set, not derived from TaxYear as in the entity, so it equals TaxYear - 1
        /// only if whoever fills the object copies it that way.
        /// </summary>
        public int? AssessmentYear { get; set; }

        public string Utin { get; set; }

        public string CourtesyTitle { get; set; }

        public string Lastname { get; set; }

        public string Firstname { get; set; }

        public string Othernames { get; set; }

        public string Address { get; set; }

        public string BusinessName { get; set; }

        public long? RevenueOfficeId { get; set; }

        public string ProcessingStation { get; set; }

        public string IncomeSource { get; set; }

        public DateTime? IssuedDate { get; set; }

        public DateTime? ExpiryDate { get; set; }

        /// <summary>
        /// Compares against local DateTime.Now and is inclusive, so an ExpiryDate equal to the
        /// current moment counts as active. A null ExpiryDate makes the lifted comparison false, so
        /// the certificate reads as inactive.
        /// </summary>
        public bool IsActive => ExpiryDate >= DateTime.Now ? true : false;

        public string RevenueCode { get; set; }

        public string RevenueName { get; set; }

        public string AgencyCode { get; set; }

        public string AgencyName { get; set; }

        public string PlatformCode { get; set; }

        public string CertificateCode { get; set; }

        public string RevenueOfficeName { get; set; }

        public string LgaId { get; set; }

        public string LgaName { get; set; }

        public string CreatedBy { get; set; }

        public DateTime? CreatedDate { get; set; }

        public bool? IsApproved { get; set; }

        public bool? IsDeleted { get; set; }

        public string PayerType { get; set; }
    }

    public class TccInfo
    {
        public int Year { get; set; }

        /// <summary>
        /// Income and Tax are both nullable, so a year may carry neither amount.
        /// </summary>
        public decimal? Income { get; set; }

        public decimal? Tax { get; set; }

        public string ReceiptNo { get; set; }

        public string TccNo { get; set; }
    }
}
