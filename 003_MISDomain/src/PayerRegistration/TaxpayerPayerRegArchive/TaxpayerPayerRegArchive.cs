/*
 * Stores a flattened archive record of a taxpayer registration keyed by UTIN, keeping names, codes
 * and location as plain strings and nullable values. Every property has a public setter, so unlike
 * Taxpayer this record can be changed after construction. The two auto-ID fields hold integers
 * alongside the UTIN id.
 */
using MIS.Domain.Abstractions;
using System;

namespace MIS.Domain.PayerRegistration.TaxpayerPayerRegArchive
{
    public class TaxpayerPayerRegArchive: Entity<UTIN>
    {
        public int __TaxAgentAutoID { get; set; }
        public int __TaxpayerAutoID { get; set; }
        public string PayerName { get; set; }
        public string Address { get; set; }
        public string Email { get; set; }
        public string TelephoneNumber { get; set; }
        public string MerchantCode { get; set; }
        /// <summary>
        /// LgaId is a nullable int here, whereas TaxPayerArchiveResult carries LgaId as a string,
        /// so moving a value between the two needs a conversion.
        /// </summary>
        public int? LgaId { get; set; }
        public string LgaName { get; set; }
        public string PayerType { get; set; }
        public string StaffNumber { get; set; }
        public string CACNumber { get; set; }
        public string RegTypeCode { get; set; }
        public string RegType { get; set; }
        public int? RevenueOfficeId { get; set; }
        public string RevenueOfficeName { get; set; }
        public DateTime? DateCreated { get; set; }
        public string TaxAgentReferenceNumber { get; set; }
        public string JTBTin { get; set; }
        public bool? IsActive { get; set; }
        /// <summary>
        /// Passes id to Entity and copies the remaining arguments to their properties; RegType and
        /// the two auto-ID fields are not set here and keep their defaults until assigned.
        /// </summary>
        public TaxpayerPayerRegArchive(UTIN id, string payerName, string utin, string address, string email, string telephoneNumber, string merchantCode, int? lgaId, string lgaName, string payerType, string staffNumber, string cacNumber, string regTypeCode, int? revenueOfficeId, string revenueOfficeName, DateTime? dateCreated, string taxAgentReferenceNumber, string jtbTin, bool? isActive) : base(id)
        {
            PayerName = payerName;
            Address = address;
            Email = email;
            TelephoneNumber = telephoneNumber;
            MerchantCode = merchantCode;
            LgaId = lgaId;
            LgaName = lgaName;
            PayerType = payerType;
            StaffNumber = staffNumber;
            CACNumber = cacNumber;
            RegTypeCode = regTypeCode;
            RevenueOfficeId = revenueOfficeId;
            RevenueOfficeName = revenueOfficeName;
            DateCreated = dateCreated;
            TaxAgentReferenceNumber = taxAgentReferenceNumber;
            JTBTin = jtbTin;
            IsActive = isActive;
        }

        public TaxpayerPayerRegArchive()
        {
        }
    }
}
