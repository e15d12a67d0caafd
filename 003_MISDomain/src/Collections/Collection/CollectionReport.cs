/*
 * Records one collected payment, keyed by PaymentId, with payer, revenue, agency, bank, cheque,
 * receipt, reversal and downstream-processing details. It points to other entities through typed
 * codes (MerchantCode, ColProviderCode, ChannelCode, PaymentMethodCode, AgencyId), and those same
 * key types are used by CollectionProvider, CollectionChannel, PaymentMethod and CollectionAgency.
 * The full constructor sets every property except PaymentBalance. The parameterless constructor
 * leaves every property at its default, so an instance built that way depends on its data being
 * loaded later.
 */
namespace MIS.Domain.Collections.Collection;

using MIS.Domain.Abstractions;
using MIS.Domain.Agency;
using MIS.Domain.PayerRegistration.Taxpayer;
using MIS.Domain.Users;

public class CollectionReport : Entity<PaymentId>
{
    /// <summary>
    /// These typed code properties are declared non-null with null! and are set only by the full
    /// constructor. After the parameterless constructor they stay null until they are populated.
    /// </summary>
    public MerchantCode MerchantCode { get; private set; } = null!;
    public ColProviderCode ColProviderCode { get; private set; } = null!;
    public ChannelCode ChannelCode { get; private set; } = null!;

    public string? PaymentRefNumber { get; private set; }
    /// <summary>
    /// PaymentDate and Amount use init rather than private set, as do RevenueCode, RevenueName,
    /// AgencyCode and AgencyName. That allows an object initializer to set them at creation time,
    /// while every other property can change only inside the class.
    /// </summary>
    public DateTime? PaymentDate { get; init; }
    public decimal? Amount { get; init; }
    public string? PayerName { get; private set; }
    public string? PayerID { get; private set; }
    public string? PayerAddress { get; private set; }
    public string? DepositSlipNumber { get; private set; }
    public string? TelephoneNumber { get; private set; }
    /// <summary>
    /// PaymentMethodCode sits among the payer fields but is a typed code, like the three codes
    /// above, and holds no null after the full constructor.
    /// </summary>
    public PaymentMethodCode PaymentMethodCode { get; private set; } = null!;

    public string? PaymentValueStatusCode { get; private set; }
    public string? ValueStatus { get; private set; }
    public DateTime? ValueDate { get; private set; }
    public string? ReceiptNo { get; private set; }
    public DateTime? ReceiptDate { get; private set; }
    public string? DratetraReceipt { get; private set; }
    public DateTime? DratetraReceiptDate { get; private set; }

    /// <summary>
    /// RevenueId is nullable here, but the constructor takes a non-nullable long, so any instance
    /// built through it has a value.
    /// </summary>
    public long? RevenueId { get; private set; }
    public string? RevenueCode { get; init; }
    public string? RevenueName { get; init; }
    /// <summary>
    /// AgencyId has the same type as CollectionAgency's key, so a report row can be matched to an
    /// agency record by it. AgencyCode and AgencyName are separate copies and are not checked
    /// against that agency.
    /// </summary>
    public AgencyId AgencyId { get; private set; } = null!;
    public string? AgencyCode { get; init; }
    public string? AgencyName { get; init; }
    public string? BankCode { get; private set; }
    public string? BankName { get; private set; }
    public int? BranchId { get; private set; }
    public string? BranchCode { get; private set; }
    public string? BranchName { get; private set; }
    public string? ChequeNumber { get; private set; }
    public string? ChequeBankCode { get; private set; }
    public string? ChequeBankName { get; private set; }
    public string? PostedBy { get; private set; }
    public DateTime? CreatedDate { get; private set; }
    /// <summary>
    /// IsReversed, ReversedDate, ReversalId and ReversalReason are stored independently. The
    /// constructor does not require a date or id when IsReversed is true.
    /// </summary>
    public bool? IsReversed { get; private set; }
    public DateTime? ReversedDate { get; private set; }
    public string? ReversalId { get; private set; }
    public string? TransactionReference { get; private set; }
    public string? AssessmentNo { get; private set; }
    public string? ControlNumber { get; private set; }
    public string? PaymentPeriod { get; private set; }
    public string? Exception { get; private set; }
    public bool? IsModified { get; private set; }
    public bool? IsUsed { get; private set; }
    public bool? IsSplitted { get; private set; }
    public string? PayerUtin { get; private set; }
    public string? NormalisedBy { get; private set; }
    public DateTime? NormalisedDate { get; private set; }
    public int? UserId { get; private set; }
    public string? PlatformCode { get; private set; }
    /// <summary>
    /// Balance, AmountUsed and Amount are stored exactly as passed, and none is computed from the
    /// others. For example, an Amount of 5000 with an AmountUsed of 2000 and a null balance leaves
    /// Balance null, not 3000.
    /// </summary>
    public decimal? Balance { get; private set; }
    public int? StateCode { get; private set; }
    public bool? IsPaymentPeriodSplitted { get; private set; }
    public bool? IsPushedToPlatformOwner { get; private set; }
    public string? FinalUTIN { get; private set; }
    public bool? IsRepositoryUpdate { get; private set; }
    public string? CurrencyCode { get; private set; }
    public decimal? AmountUsed { get; private set; }
    public bool? IsPushedToPayersLedger { get; private set; }
    public bool? IsReconciliationDownloadable { get; private set; }
    public string? ReversalReason { get; private set; }
    public string? OldTaxSmartAssessmentNo { get; private set; }
    public bool? IsDownloadedToPDMS { get; private set; }
    /// <summary>
    /// SentToRoadTaxesTblOn is nullable and independent of SentToRoadTaxesTbl, so the flag can be
    /// true while the date is null.
    /// </summary>
    public DateTime? SentToRoadTaxesTblOn { get; private set; }
    public bool? SentToRoadTaxesTbl { get; private set; }
    public string? UsedByPlatform { get; private set; }
    public int? DepartmentID { get; private set; }
    public int? StateID { get; private set; }
    public int? LocationID { get; private set; }
    public int? AgencyBranchID { get; private set; }
    /// <summary>
    /// The constructor never sets PaymentBalance, so it stays null unless the row is loaded.
    /// </summary>
    public decimal? PaymentBalance { get; private set; }

    /// <summary>
    /// Most string parameters are declared non-nullable, yet the matching properties are nullable,
    /// so a null passed at run time is stored as is. Only paymentValueStatusCode, valueStatus,
    /// valueDate, receiptNo, receiptDate, dratetraReceiptDate and a few numeric and flag arguments
    /// are explicitly nullable.
    /// </summary>
    public CollectionReport(PaymentId id,
    string paymentRefNumber,
    MerchantCode merchantCode,
    ColProviderCode colProviderCode,
    ChannelCode channelCode,
    DateTime paymentDate,
    decimal amount,
    string payerName,
    string payerID,
    string payerAddress,
    string depositSlipNumber,
    string telephoneNumber,
    PaymentMethodCode paymentMethodCode,
    string? paymentValueStatusCode,
    string? valueStatus,
    DateTime? valueDate,
    string? receiptNo,
    DateTime? receiptDate,
    string dratetraReceipt,
    DateTime? dratetraReceiptDate,
    long revenueId,
    string revenueCode,
    string revenueName,
    AgencyId agencyId,
    string agencyCode,
    string agencyName,
    string bankCode,
    string bankName,
    int? branchId,
    string branchCode,
    string branchName,
    string chequeNumber,
    string chequeBankCode,
    string chequeBankName,
    string postedBy,
    DateTime createdDate,
    bool isReversed,
    DateTime? reversedDate,
    string reversalId,
    string transactionReference,
    string assessmentNo,
    string controlNumber,
    string paymentPeriod,
    string exception,
    bool? isModified,
    bool? isUsed,
    bool? isSplitted,
    string payerUtin,
    string normalisedBy,
    DateTime? normalisedDate,
    int? userId,
    string platformCode,
    decimal? balance,
    int? stateCode,
    bool isPaymentPeriodSplitted,
    bool isPushedToPlatformOwner,
    string finalUTIN,
    bool? isRepositoryUpdate,
    string currencyCode,
    decimal? amountUsed,
    bool isPushedToPayersLedger,
    bool isReconciliationDownloadable,
    string reversalReason,
    string oldTaxSmartAssessmentNo,
    bool isDownloadedToPDMS,
    DateTime? sentToRoadTaxesTblOn,
    bool sentToRoadTaxesTbl,
    string usedByPlatform,
    int? departmentID,
    int? stateID,
    int? locationID,
    int? agencyBranchID)
    : base(id) // Call the base constructor with PaymentId
    {
        // Each assignment copies one argument directly. There is no trimming, no defaulting and no
        // cross-field check, so the object holds whatever combination the caller supplies.
        PaymentRefNumber = paymentRefNumber;
        MerchantCode = merchantCode;
        ColProviderCode = colProviderCode;
        ChannelCode = channelCode;
        // PaymentDate and Amount receive non-nullable arguments, so after this constructor both
        // have values even though their types allow null.
        PaymentDate = paymentDate;
        Amount = amount;
        PayerName = payerName;
        PayerID = payerID;
        PayerAddress = payerAddress;
        DepositSlipNumber = depositSlipNumber;
        TelephoneNumber = telephoneNumber;
        PaymentMethodCode = paymentMethodCode;
        PaymentValueStatusCode = paymentValueStatusCode;
        ValueStatus = valueStatus;
        ValueDate = valueDate;
        ReceiptNo = receiptNo;
        ReceiptDate = receiptDate;
        DratetraReceipt = dratetraReceipt;
        DratetraReceiptDate = dratetraReceiptDate;
        RevenueId = revenueId;
        RevenueCode = revenueCode;
        RevenueName = revenueName;
        AgencyId = agencyId;
        AgencyCode = agencyCode;
        AgencyName = agencyName;
        BankCode = bankCode;
        BankName = bankName;
        BranchId = branchId;
        BranchCode = branchCode;
        BranchName = branchName;
        ChequeNumber = chequeNumber;
        ChequeBankCode = chequeBankCode;
        ChequeBankName = chequeBankName;
        PostedBy = postedBy;
        CreatedDate = createdDate;
        // IsReversed and several other flags (IsPaymentPeriodSplitted, IsPushedToPlatformOwner,
        // IsPushedToPayersLedger, IsReconciliationDownloadable, IsDownloadedToPDMS,
        // SentToRoadTaxesTbl) come from plain bool parameters. Once built this way they are never
        // null, whereas IsModified, IsUsed, IsSplitted and IsRepositoryUpdate can be.
        IsReversed = isReversed;
        ReversedDate = reversedDate;
        ReversalId = reversalId;
        TransactionReference = transactionReference;
        AssessmentNo = assessmentNo;
        ControlNumber = controlNumber;
        PaymentPeriod = paymentPeriod;
        Exception = exception;
        // IsModified, IsUsed and IsSplitted keep null when null is passed, so readers must treat
        // null separately from false.
        IsModified = isModified;
        IsUsed = isUsed;
        IsSplitted = isSplitted;
        PayerUtin = payerUtin;
        NormalisedBy = normalisedBy;
        NormalisedDate = normalisedDate;
        UserId = userId;
        PlatformCode = platformCode;
        // Balance is assigned the balance argument here, while PaymentBalance is a different
        // property that this constructor leaves untouched.
        Balance = balance;
        StateCode = stateCode;
        IsPaymentPeriodSplitted = isPaymentPeriodSplitted;
        IsPushedToPlatformOwner = isPushedToPlatformOwner;
        FinalUTIN = finalUTIN;
        IsRepositoryUpdate = isRepositoryUpdate;
        CurrencyCode = currencyCode;
        AmountUsed = amountUsed;
        IsPushedToPayersLedger = isPushedToPayersLedger;
        IsReconciliationDownloadable = isReconciliationDownloadable;
        ReversalReason = reversalReason;
        OldTaxSmartAssessmentNo = oldTaxSmartAssessmentNo;
        IsDownloadedToPDMS = isDownloadedToPDMS;
        SentToRoadTaxesTblOn = sentToRoadTaxesTblOn;
        SentToRoadTaxesTbl = sentToRoadTaxesTbl;
        UsedByPlatform = usedByPlatform;
        DepartmentID = departmentID;
        StateID = stateID;
        LocationID = locationID;
        AgencyBranchID = agencyBranchID;
    }

    // Parameterless constructor for EF Core
    public CollectionReport() { }
}
