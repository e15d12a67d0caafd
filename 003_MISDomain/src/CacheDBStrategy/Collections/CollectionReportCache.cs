/*
 * A flat, mutable copy of one payment for collection reports, keyed by PaymentId. It holds payer,
 * revenue, agency, bank branch, channel, cheque, reversal, receipt, revenue office and LGA
 * details. Several values appear both raw and preformatted, such as PaymentDate and
 * PaymentDateFormatted, Amount and AmountFormatted, and Month with MonthName and MonthYear. The
 * constructor stores each one as given without deriving any from another, so callers must keep
 * each pair consistent. Every property has a public setter.
 */
using MIS.Domain.Abstractions;
using MIS.Domain.Collections.Collection;

namespace MIS.Domain.CacheDBStrategy.Collections
{
    public class CollectionReportCache : Entity<PaymentId>
    {
        /// <summary>
        /// Takes every stored value except PayerType and RecordCount and assigns each argument to
        /// its property one for one. Because so many parameters are positional strings, swapped
        /// arguments still compile, so a change to this list needs every call site checked.
        /// </summary>
        public CollectionReportCache(PaymentId paymentID, string paymentRefNumber, DateTime paymentDate, string paymentDateFormatted, string payerID, string payerName, string telephoneNumber, decimal amount, string amountFormatted, long revenueListID, string revenueCode, string revenueName, string agencyCode, string agencyName, int branchListID, string branchCode, string branchName, string bankCode, string bankName, string bankNameBranchName, string paymentMethod, string chequeStatus, string paymentStatus, DateTime? dateChequeReturned, int month, string monthName, int year, string monthYear, string channelName, DateTime? chequeValueDate, string reversalId, string receiptNo, string controlNumber, string provider, string payerAddress, string agencyShortName, bool isReversed, string merchantCode, string channel, string providerCode, string channelCode, string payerUtin, string dratetraReceipt, string revenueOfficeId, string revenueOfficeName, decimal? paymentBalance, string lgaId, string lgaName) : base(paymentID)
        {
            PaymentRefNumber = paymentRefNumber;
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
            RevenueOfficeId = revenueOfficeId;
            RevenueOfficeName = revenueOfficeName;
            PaymentBalance = paymentBalance;
            LgaId = lgaId;
            LgaName = lgaName;
        }
        /// <summary>
        /// Leaves every property at its default: strings null, Amount 0, PaymentDate at
        /// DateTime.MinValue, Month and Year 0, and IsReversed false.
        /// </summary>
        public CollectionReportCache()
        {
        }
        public string LgaId { get; set; }
        public string LgaName { get; set; }
        public string PaymentRefNumber { get; set; }
        public DateTime PaymentDate { get; set; }
        public string PaymentDateFormatted { get; set; }
        public string PayerID { get; set; }
        public string PayerName { get; set; }

        public string? TelephoneNumber { get; set; }
        public decimal Amount { get; set; }
        public string AmountFormatted { get; set; }
        public long RevenueListID { get; set; }
        public string RevenueCode { get; set; }
        public string RevenueName { get; set; }
        public string AgencyCode { get; set; }
        public string AgencyName { get; set; }
        public int BranchListID { get; set; }
        public string BranchCode { get; set; }
        public string BranchName { get; set; }
        public string BankCode { get; set; }
        public string BankName { get; set; }
        public string BankNameBranchName { get; set; }
        public string? PaymentMethod { get; set; }
        public string ChequeStatus { get; set; }
        public string PaymentStatus { get; set; }
        public DateTime? DateChequeReturned { get; set; }
        /// <summary>
        /// Plain ints with no range check. MonthName and MonthYear are separate strings filled
        /// independently of Month and Year.
        /// </summary>
        public int Month { get; set; }
        public string MonthName { get; set; }
        public int Year { get; set; }
        public string MonthYear { get; set; }
        public string? ChannelName { get; set; }
        public DateTime? ChequeValueDate { get; set; }
        public string ReversalId { get; set; }
        public string ReceiptNo { get; set; }
        public string ControlNumber { get; set; }
        public string Provider { get; set; }
        public string PayerAddress { get; set; }
        public string AgencyShortName { get; set; }
        /// <summary>
        /// Stored as given; nothing here links IsReversed to ReversalId or PaymentStatus.
        /// </summary>
        public bool IsReversed { get; set; }
        public string MerchantCode { get; set; }
        public string? Channel { get; set; }
        public string ProviderCode { get; set; }
        public string ChannelCode { get; set; }
        public string PayerUtin { get; set; }
        public string DratetraReceipt { get; set; }
        public string RevenueOfficeId { get; set; }
        public string RevenueOfficeName { get; set; }
        /// <summary>
        /// Nullable, unlike Amount, so a payment without a balance keeps null rather than 0.
        /// </summary>
        public decimal? PaymentBalance { get; set; }
        /// <summary>
        /// The constructor does not set this, so it stays null unless assigned afterwards.
        /// </summary>
        public string PayerType { get; set; }
        /// <summary>
        /// Rows loaded with the entry; not stored.
        /// </summary>
        public int RecordCount { get; set; }

    }
}
