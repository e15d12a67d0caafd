/*
 * Models an issued tax certificate as an entity keyed by TaxCertificateId. It holds the taxpayer,
 * period, issuing office and lifecycle flags. Stored properties have private setters, and nothing
 * in the class reassigns them, so a certificate's data is fixed when it is constructed.
 * AssessmentYear is derived from TaxYear on every read. The [NotMapped] agency, platform,
 * certificate and revenue labels are left out of the database mapping, and callers can set them
 * freely; four of them start from fixed defaults.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MIS.Domain.TaxCertificates.TaxCertificate
{
    public class TaxCertificate : Abstractions.Entity<TaxCertificateId>
    {
        /// <summary>
        /// Private and argument-free, so code outside the class can create an instance only through
        /// the full constructor or by reflection; the properties then keep their type defaults.
        /// </summary>
        private TaxCertificate()
        { }

        /// <summary>
        /// Copies every argument into the matching property without validation, so null strings, an
        /// expiry before the issue date or a zero TccId are all accepted as given; the id is handed
        /// to the base class.
        /// </summary>
        public TaxCertificate(
            TaxCertificateId id,
            long tccId,
            int merchantId,
            string taxPayerReferenceNumber,
            int periodID,
            int taxYear,
            string utin,
            string courtesyTitle,
            string lastname,
            string firstname,
            string othernames,
            string address,
            string businessName,
            long revenueOfficeId,
            string processingStation,
            string incomeSource,
            DateTime issuedDate,
            DateTime expiryDate,
            string createdBy,
            DateTime createdDate,
            bool? isApproved,
            bool isDeleted,
            bool isDownloadToOldTaxSmart,
            int? incomeSourceClassifyId,
            bool isDownloadedToPDMS,
            bool isMailSent
        ) : base(id: id)
        {
            TccId = tccId;
            MerchantId = merchantId;
            TaxPayerReferenceNumber = taxPayerReferenceNumber;
            PeriodID = periodID;
            TaxYear = taxYear;
            Utin = utin;
            CourtesyTitle = courtesyTitle;
            Lastname = lastname;
            Firstname = firstname;
            Othernames = othernames;
            Address = address;
            BusinessName = businessName;
            RevenueOfficeId = revenueOfficeId;
            ProcessingStation = processingStation;
            IncomeSource = incomeSource;
            IssuedDate = issuedDate;
            ExpiryDate = expiryDate;
            CreatedBy = createdBy;
            CreatedDate = createdDate;
            IsApproved = isApproved;
            IsDeleted = isDeleted;
            IsDownloadToOldTaxSmart = isDownloadToOldTaxSmart;
            IncomeSourceClassifyId = incomeSourceClassifyId;
            IsDownloadedToPDMS = isDownloadedToPDMS;
            IsMailSent = isMailSent;
        }       

        public long TccId { get; private set; }
        
        public int MerchantId { get; private set; }

        public string TaxPayerReferenceNumber { get; private set; }

        public int PeriodID { get; private set; }

        public int TaxYear { get; private set; }

        /// <summary>
        /// Always one year before TaxYear: a TaxYear of 2021 gives 2020. It has no setter and is
        /// recomputed on each read.
        /// </summary>
        public int AssessmentYear => TaxYear - 1;

        public string Utin { get; private set; }

        public string CourtesyTitle { get; private set; }
     
        public string Lastname { get; private set; }
        
        public string Firstname { get; private set; }

        public string Othernames { get; private set; }

        public string Address { get; private set; }

        public string BusinessName { get; private set; }

        public long RevenueOfficeId { get; private set; }

        public string ProcessingStation { get; private set; }

        public string IncomeSource { get; private set; }

        public DateTime IssuedDate { get; private set; }

        public DateTime ExpiryDate { get; private set; }

        public string CreatedBy { get; private set; }

        public DateTime CreatedDate { get; private set; }

        /// <summary>
        /// Nullable, so approval has three states: null, true and false.
        /// </summary>
        public bool? IsApproved { get; private set; }

        public bool IsDeleted { get; private set; }
        
        public bool IsDownloadToOldTaxSmart { get; private set; }

        public int? IncomeSourceClassifyId { get; private set; }

        public bool IsDownloadedToPDMS { get; private set; }

        public bool IsMailSent { get; private set; }

        /// <summary>
        /// Property initializers run whichever constructor is used, so every instance starts with
        /// these four label values until a caller overwrites them.
        /// </summary>
        [NotMapped]
        public string AgencyCode { get; set; } = "1";

        [NotMapped]
        public string AgencyName { get; set; } = "BOARD OF INTERNAL REVENUE";

        [NotMapped]
        public string PlatformCode { get; set; } = "TSS";

        [NotMapped]
        public string CertificateCode { get; set; } = "TCC";
        /// <summary>
        /// Has no initializer, so this and RevenueName stay null until a caller sets them.
        /// </summary>
        [NotMapped]
        public string RevenueCode { get; set; }

        [NotMapped]
        public string RevenueName { get; set; }
    }
}
