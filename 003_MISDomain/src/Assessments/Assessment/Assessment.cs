/*
 * Holds one assessment record: a reference number, payer and agency details, amounts, and a set of
 * status flags with their dates. All values arrive through the full constructor, which copies each
 * argument into the property of the same name. The setters are private and the class has no other
 * method, so nothing in it changes a value after construction. The identifier is handed to the
 * Entity base through base(id).
 */
using MIS.Domain.Abstractions;

namespace MIS.Domain.Assessments.Assessment;

public class Assessment : Entity<AssessmentID> {


    /// <summary>
    /// Strings are stored exactly as passed, so any of them may be null or empty, and nothing here
    /// checks the format or uniqueness of the reference number.
    /// </summary>
    public string AssessmentRefNo { get; private set; }
    public string MerchantCode { get; private set; }
    public string Location { get; private set; }
    public string PayerName { get; private set; }
    public string Telephone { get; private set; }
    public string Address { get; private set; }
    /// <summary>
    /// This is nullable even though the constructor takes a plain decimal, so only an instance made
    /// through the private constructor can hold null here.
    /// </summary>
    public decimal? TotalAmount { get; private set; }
    public string Narration { get; private set; }
    public string RevenueCode { get; private set; }
    public string RevenueName { get; private set; }
    public string AgencyCode { get; private set; }
    public string AgencyName { get; private set; }
    public string PlatformCode { get; private set; }
    public decimal? AmountPaid { get; private set; }
    public bool? PartPaymentAllow { get; private set; }
    public long? ParentId { get; private set; }
    public DateTime? DateCreated { get; private set; }
    public bool? IsReversed { get; private set; }
    public string ReversedBy { get; private set; }
    public DateTime? DateReversed { get; private set; }
    public string AgentUtin { get; private set; }
    public string TaxYear { get; private set; }
    public string PreviousYearAssessmentRefNo { get; private set; }
    public string AssessmentCreatedBy { get; private set; }
    public DateTime? AssessmentCreatedDate { get; private set; }
    public string AssessmentApprovedBy { get; private set; }
    public DateTime? AssessmentDateApproved { get; private set; }
    public bool? PushtoXpress { get; private set; }
    public DateTime? DatePushtoXpress { get; private set; }
    public string PaymentCode { get; private set; }
    public string TransactionId { get; private set; }
    public string ItemPaymentCode { get; private set; }
    public string ItemTransactionId { get; private set; }
    public string PaymentPeriod { get; private set; }
    public bool? IsPushedToPayersLedger { get; private set; }
    public bool? IsExpired { get; private set; }
    public bool? AsExpiryDate { get; private set; }
    public decimal? Amount { get; private set; }
    public decimal? Arrears { get; private set; }

    /// <summary>
    /// Lets code with access to private members create an instance without arguments. Every
    /// property then keeps its default, which is null for all of them because each is a string or a
    /// nullable type.
    /// </summary>
    private Assessment() {
    }

    /// <summary>
    /// The amounts, the flags and DateCreated are taken as non-nullable values, so they are always
    /// set after this call. ParentId, DateReversed, AssessmentCreatedDate, AssessmentDateApproved
    /// and DatePushtoXpress may stay null. No amount is checked against another, so an AmountPaid
    /// larger than TotalAmount is kept as given.
    /// </summary>
    public Assessment(
        AssessmentID id,
        string assessmentRefNo,
        string merchantCode,
        string location,
        string payerName,
        string telephone,
        string address,
        decimal totalAmount,
        string narration,
        string revenueCode,
        string revenueName,
        string agencyCode,
        string agencyName,
        string platformCode,
        decimal amountPaid,
        bool partPaymentAllow,
        long? parentId,
        DateTime dateCreated,
        bool isReversed,
        string reversedBy,
        DateTime? dateReversed,
        string agentUtin,
        string taxYear,
        string previousYearAssessmentRefNo,
        string assessmentCreatedBy,
        DateTime? assessmentCreatedDate,
        string assessmentApprovedBy,
        DateTime? assessmentDateApproved,
        bool pushtoXpress,
        DateTime? datePushtoXpress,
        string paymentCode,
        string transactionId,
        string itemPaymentCode,
        string itemTransactionId,
        string paymentPeriod,
        bool isPushedToPayersLedger,
        bool isExpired,
        bool asExpiryDate,
        decimal amount,
        decimal arrears)
        : base(id) {
        AssessmentRefNo = assessmentRefNo;
        MerchantCode = merchantCode;
        Location = location;
        PayerName = payerName;
        Telephone = telephone;
        Address = address;
        // A decimal such as 0m widens to a decimal? with value 0, not to null.
        TotalAmount = totalAmount;
        Narration = narration;
        RevenueCode = revenueCode;
        RevenueName = revenueName;
        AgencyCode = agencyCode;
        AgencyName = agencyName;
        PlatformCode = platformCode;
        AmountPaid = amountPaid;
        PartPaymentAllow = partPaymentAllow;
        // ParentId passes through unchanged, including null.
        ParentId = parentId;
        DateCreated = dateCreated;
        IsReversed = isReversed;
        ReversedBy = reversedBy;
        DateReversed = dateReversed;
        AgentUtin = agentUtin;
        TaxYear = taxYear;
        PreviousYearAssessmentRefNo = previousYearAssessmentRefNo;
        AssessmentCreatedBy = assessmentCreatedBy;
        AssessmentCreatedDate = assessmentCreatedDate;
        AssessmentApprovedBy = assessmentApprovedBy;
        AssessmentDateApproved = assessmentDateApproved;
        PushtoXpress = pushtoXpress;
        DatePushtoXpress = datePushtoXpress;
        PaymentCode = paymentCode;
        TransactionId = transactionId;
        ItemPaymentCode = itemPaymentCode;
        ItemTransactionId = itemTransactionId;
        PaymentPeriod = paymentPeriod;
        IsPushedToPayersLedger = isPushedToPayersLedger;
        IsExpired = isExpired;
        AsExpiryDate = asExpiryDate;
        Amount = amount;
        Arrears = arrears;
    }
}
