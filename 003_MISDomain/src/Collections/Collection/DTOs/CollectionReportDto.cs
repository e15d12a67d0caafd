/*
 * Flat row shape for collection report output, combining payment fields with names that
 * CollectionReport only holds as codes. Examples are ChannelName, Provider, PaymentMethod,
 * MonthName and the revenue-office and LGA names. It has no behaviour; every value is set by
 * whoever builds it.
 */
using System;

namespace MIS.Domain.Collections.Collection.DTOs
{
    public class CollectionReportDto
    {
        /// <summary>
        /// PaymentId is a plain nullable long here, whereas the entity uses the PaymentId key type,
        /// so a conversion is needed when filling it.
        /// </summary>
        public long? PaymentId { get; set; }
        public string? PaymentRefNumber { get; set; }
        public DateTime PaymentDate { get; set; }
        /// <summary>
        /// PaymentDateFormatted is not derived from PaymentDate inside this class. The two are set
        /// independently and can disagree, and because it has no initializer it starts null despite
        /// its non-nullable type.
        /// </summary>
        public string PaymentDateFormatted { get; set; }
        public string? PayerID { get; set; }
        public string? PayerName { get; set; }
        public string? TelephoneNumber { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// AmountFormatted is likewise independent of Amount and starts null until it is assigned.
        /// </summary>
        public string AmountFormatted { get; set; }
        /// <summary>
        /// RevenueListID and BranchListID are non-nullable, so a source row with a null revenue or
        /// branch id reads as 0 unless the builder handles it.
        /// </summary>
        public long RevenueListID { get; set; }
        public string? RevenueCode { get; set; }
        public string? RevenueName { get; set; }
        public string? AgencyCode { get; set; }
        public string? AgencyName { get; set; }
        public int BranchListID { get; set; }
        public string? BranchCode { get; set; }
        public string? BranchName { get; set; }
        public string? BankCode { get; set; }
        public string? BankName { get; set; }
        /// <summary>
        /// BankNameBranchName is a separate field and is not built from BankName and BranchName
        /// here.
        /// </summary>
        public string? BankNameBranchName { get; set; }
        public string? PaymentMethod { get; set; }
        public string? ChequeStatus { get; set; }
        public string? PaymentStatus { get; set; }
        public DateTime? DateChequeReturned { get; set; }
        /// <summary>
        /// Month, Year, MonthName and MonthYear are separate properties with no link to PaymentDate
        /// in this class. Month and Year default to 0 if they are not set.
        /// </summary>
        public int Month { get; set; }
        public string? MonthName { get; set; }
        public int Year { get; set; }
        public string? MonthYear { get; set; }
        public string? ChannelName { get; set; }
        public DateTime? ChequeValueDate { get; set; }
        public string? ReversalId { get; set; }
        public string? ReceiptNo { get; set; }
        public string? ControlNumber { get; set; }
        public string? Provider { get; set; }
        public string? PayerAddress { get; set; }
        public string? AgencyShortName { get; set; }
        /// <summary>
        /// IsReversed is a plain bool, so a null reversal flag from the entity must be mapped to
        /// true or false.
        /// </summary>
        public bool IsReversed { get; set; }
        public string? MerchantCode { get; set; }
        public string? Channel { get; set; }
        public string? ProviderCode { get; set; }
        public string? ChannelCode { get; set; }
        public string? PayerUtin { get; set; }
        public string? DratetraReceipt { get; set; }
        public string? RevenueOfficeId { get; set; }
        public string? RevenueOfficeName { get; set; }
        /// <summary>
        /// Decimal, matching the entity's PaymentBalance.
        /// </summary>
        public decimal? PaymentBalance { get; set; }
        public string? LgaId { get; set; }
        public string? LgaName { get; set; }
        public string? PayerType { get; set; }
    }
}
