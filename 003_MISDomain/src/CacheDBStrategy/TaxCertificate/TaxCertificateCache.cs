/*
 * Holds one tax certificate as a flat cached record whose TaxCertificateId is handed to the Entity
 * base. It can be built empty, for code that fills the properties one at a time, or through the
 * full constructor, which copies every argument into the property of the same name. No property is
 * computed or checked, and all values are stored exactly as given.
 */
using MIS.Domain.Abstractions;

namespace MIS.Domain.CacheDBStrategy.TaxCertificate
{
    public class TaxCertificateCache : Entity<TaxCertificateId>
    {

        /// <summary>
        /// Leaves TccId at 0 and every other property null. This constructor passes no
        /// TaxCertificateId to the base.
        /// </summary>
        public TaxCertificateCache()
        {
        }

        /// <summary>
        /// Arguments are positional and ordered differently from the property list, with the LGA
        /// and payer-type values last, so callers must follow this order. periodID, taxYear,
        /// assessmentYear, revenueOfficeId, issuedDate and expiryDate are non-nullable here, so a
        /// record built this way always has them set even though the properties accept null.
        /// CreatedBy, CreatedDate, IsApproved and IsDeleted have no parameter and stay null until
        /// they are assigned.
        /// </summary>
        public TaxCertificateCache(TaxCertificateId taxCertificateId, long tccId, int? merchantId, string taxPayerReferenceNumber, int periodID, int taxYear, int assessmentYear, string utin, string courtesyTitle, string lastname, string firstname, string othernames, string address, string businessName, long revenueOfficeId, string processingStation, string incomeSource, DateTime issuedDate, DateTime expiryDate, string revenueCode, string revenueName, string agencyCode, string agencyName, string platformCode, string certificateCode, string revenueOfficeName, string lgaId, string lgaName, string payerType) : base(taxCertificateId)
        {
            TccId = tccId;
            MerchantId = merchantId;
            TaxPayerReferenceNumber = taxPayerReferenceNumber;
            PeriodID = periodID;
            TaxYear = taxYear;
            AssessmentYear = assessmentYear;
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
            RevenueCode = revenueCode;
            RevenueName = revenueName;
            AgencyCode = agencyCode;
            AgencyName = agencyName;
            PlatformCode = platformCode;
            CertificateCode = certificateCode;
            RevenueOfficeName = revenueOfficeName;
            LgaId = lgaId;
            LgaName = lgaName;
            PayerType = payerType;
        }

        public string? LgaId { get; set; } 
        public string? LgaName { get; set; } 
        /// <summary>
        /// TccId is the only property that is not nullable; it stays 0 unless it is assigned.
        /// </summary>
        public long TccId { get; set; }
        public int? MerchantId { get; set; }
        public string? TaxPayerReferenceNumber { get; set; }
        public int? PeriodID { get; set; }
        public int? TaxYear { get; set; }
        public int? AssessmentYear { get; set; }
        public string? Utin { get; set; }
        public string? CourtesyTitle { get; set; }
        public string? Lastname { get; set; }
        public string? Firstname { get; set; }
        public string? Othernames { get; set; }
        public string? Address { get; set; }
        public string? BusinessName { get; set; }
        public long? RevenueOfficeId { get; set; }
        public string? ProcessingStation { get; set; }
        public string? IncomeSource { get; set; }
        public DateTime? IssuedDate { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public string? RevenueCode { get; set; }
        public string? RevenueName { get; set; }
        public string? AgencyCode { get; set; }
        public string? AgencyName { get; set; }
        public string? PlatformCode { get; set; }
        public string? CertificateCode { get; set; }
        public string? RevenueOfficeName { get; set; }
        public string? CreatedBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public bool? IsApproved { get; set; }
        public bool? IsDeleted { get; set; }
        public string? PayerType { get; set; }
    }
}
