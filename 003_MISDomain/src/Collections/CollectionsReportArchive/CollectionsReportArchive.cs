/*
 * Holds one payment as a flat archived report row, keyed by PaymentId through the Entity base.
 * Alongside raw values such as PaymentDate, Amount, Month and Year, it stores ready-made display
 * strings. It also names the payer, revenue item, agency, bank branch, channel, provider and
 * receipt. Both constructors only assign fields; nothing is derived, formatted or checked, so the
 * caller must supply matching raw and display values.
 */
using System.Text.Json.Serialization;
using MIS.Domain.Abstractions;
using MIS.Domain.Collections.Collection;

namespace MIS.Domain.Collections.CollectionsReportArchive
{
    public class CollectionsReportArchive : Entity<PaymentId>
    {
        public DateTime PaymentDate { get; set; }
        /// <summary>
        /// String properties start as string.Empty, so an instance from the parameterless
        /// constructor has no null strings. Values passed to the full constructor replace these
        /// defaults as given.
        /// </summary>
        public string PaymentDateFormatted { get; set; } = string.Empty;
        public string PaymentRefNumber { get; set; } = string.Empty;
        public string PayerID { get; set; } = string.Empty;
        public string PayerName { get; set; } = string.Empty;
        public string TelephoneNumber { get; set; } = string.Empty;
        public decimal Amount { get; set; }
        /// <summary>
        /// AmountFormatted is not produced from Amount here; the two stay in step only if the
        /// caller keeps them so.
        /// </summary>
        public string AmountFormatted { get; set; } = string.Empty;
        public long RevenueListID { get; set; }
        public string RevenueCode { get; set; } = string.Empty;
        public string RevenueName { get; set; } = string.Empty;
        public string AgencyCode { get; set; } = string.Empty;
        public string AgencyName { get; set; } = string.Empty;
        public int BranchListID { get; set; }
        public string BranchCode { get; set; } = string.Empty;
        public string BranchName { get; set; } = string.Empty;
        public string BankCode { get; set; } = string.Empty;
        public string BankName { get; set; } = string.Empty;
        public string BankNameBranchName { get; set; } = string.Empty;
        public string PaymentMethod { get; set; } = string.Empty;
        public string ChequeStatus { get; set; } = string.Empty;
        public string PaymentStatus { get; set; } = string.Empty;
        /// <summary>
        /// The cheque dates are nullable and default to null, unlike PaymentDate, which defaults to
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? DateChequeReturned { get; set; }
        public int Month { get; set; }
        public string MonthName { get; set; } = string.Empty;
        public int Year { get; set; }
        /// <summary>
        /// MonthYear and MonthName are stored separately from Month and Year and are not built from
        /// them.
        /// </summary>
        public string MonthYear { get; set; } = string.Empty;
        public string ChannelName { get; set; } = string.Empty;
        public DateTime? ChequeValueDate { get; set; }
        /// <summary>
        /// ReversalId and IsReversed are independent fields; setting one does not change the other.
        /// </summary>
        public string ReversalId { get; set; } = string.Empty;
        public string ReceiptNo { get; set; } = string.Empty;
        public string ControlNumber { get; set; } = string.Empty;
        public string Provider { get; set; } = string.Empty;
        public string PayerAddress { get; set; } = string.Empty;
        public string AgencyShortName { get; set; } = string.Empty;
        public bool IsReversed { get; set; } = false;
        public string MerchantCode { get; set; } = string.Empty;
        public string Channel { get; set; } = string.Empty;
        public string ProviderCode { get; set; } = string.Empty;
        public string ChannelCode { get; set; } = string.Empty;
        public string PayerUtin { get; set; } = string.Empty;
		public string DratetraReceipt { get; set; } = string.Empty;

		/// <summary>
		/// Leaves all strings empty, numbers at zero, IsReversed false and the nullable dates null,
		/// and passes no PaymentId to the base.
		/// </summary>
		public CollectionsReportArchive() { }
        /// <summary>
        /// Takes one argument per property except PaymentRefNumber, which has no parameter and so
        /// stays string.Empty unless it is assigned afterwards. Neither constructor supplies a
        /// PaymentId to the base. DateChequeReturned and ChequeValueDate are the only nullable
        /// arguments, and the rest follow the property order.
        /// </summary>
        public CollectionsReportArchive(DateTime paymentDate, string paymentDateFormatted, string payerID, string payerName, string telephoneNumber, decimal amount, string amountFormatted, long revenueListID, string revenueCode, string revenueName, string agencyCode, string agencyName, int branchListID, string branchCode, string branchName, string bankCode, string bankName, string bankNameBranchName, string paymentMethod, string chequeStatus, string paymentStatus, DateTime? dateChequeReturned, int month, string monthName, int year, string monthYear, string channelName, DateTime? chequeValueDate, string reversalId, string receiptNo, string controlNumber, string provider, string payerAddress, string agencyShortName, bool isReversed, string merchantCode, string channel, string providerCode, string channelCode, string payerUtin, string dratetraReceipt)
        {
            PaymentDate = paymentDate;
            PaymentDateFormatted = paymentDateFormatted;
            PayerID = payerID;
            PayerName = payerName;
            TelephoneNumber = telephoneNumber;
            Amount = amount;
            AmountFormatted = amountFormatted;
            RevenueListID = revenueListID;
            RevenueCode = revenueCode;
            RevenueName = revenueName;
            AgencyCode = agencyCode;
            AgencyName = agencyName;
            BranchListID = branchListID;
            BranchCode = branchCode;
            BranchName = branchName;
            BankCode = bankCode;
            BankName = bankName;
            BankNameBranchName = bankNameBranchName;
            PaymentMethod = paymentMethod;
            ChequeStatus = chequeStatus;
            PaymentStatus = paymentStatus;
            DateChequeReturned = dateChequeReturned;
            Month = month;
            MonthName = monthName;
            Year = year;
            MonthYear = monthYear;
            ChannelName = channelName;
            ChequeValueDate = chequeValueDate;
            ReversalId = reversalId;
            ReceiptNo = receiptNo;
            ControlNumber = controlNumber;
            Provider = provider;
            PayerAddress = payerAddress;
            AgencyShortName = agencyShortName;
            IsReversed = isReversed;
            MerchantCode = merchantCode;
            Channel = channel;
            ProviderCode = providerCode;
            ChannelCode = channelCode;
            PayerUtin = payerUtin;
            DratetraReceipt = dratetraReceipt;
        }
    }
}
