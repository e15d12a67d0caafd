/*
 * Holds one tax assessment for a certificate: income figures, tax amounts, payment, approval,
 * deletion and delivery flags. Every property is get-only and has no setter, so a value cannot be
 * changed through this type once the instance exists. The type has no methods and computes
 * nothing: taxable income, payable and net amounts are stored values, not derived here.
 */
using System;

namespace MIS.Domain.TaxCertificates.Assessment;

public class TccAssessment
{
    public long AssessmentId { get; }
    public DateTime AssessmentDate { get; }
    public int AssessmentYear { get; }
    public string? AssessmentNo { get; }
    public int MerchantId { get; }
    public int PeriodId { get; }
    public string TaxPayerReferenceNumber { get; }
    public int Months { get; }
    public int AssessmentCount { get; }
    public decimal GrossIncome { get; }
    public decimal TotalReliefs { get; }
    public decimal TotalDeductions { get; }
    public decimal TaxableIncome { get; }
    public decimal TaxPayable { get; }
    public decimal TaxCredit { get; }
    public decimal TaxPaid { get; }
    public decimal NetPayable { get; }
    public string CreatedBy { get; }
    public DateTime CreatedDate { get; }
    public Guid TransactionId { get; }
    public bool IsPaymentNormalise { get; }
    public string? PaymentReceipt { get; }
    public string RegMode { get; }
    public bool IsValid { get; }
    /// <summary>
    /// IsValidated and IsApproved are nullable, so null is a third state apart from false, unlike
    /// the plain IsValid flag above.
    /// </summary>
    public bool? IsValidated { get; }
    public bool? IsApproved { get; }
    public string? AssessmentNote { get; }
    /// <summary>
    /// DeletedBy and DeletedDate are nullable, so both can be absent while IsDeleted is false.
    /// </summary>
    public bool IsDeleted { get; }
    public string? DeletedBy { get; }
    public DateTime? DeletedDate { get; }
    public long RevenueOfficeId { get; }
    public int? IncomeSourceClassifyId { get; }
    /// <summary>
    /// MaxApprovalCount and ApprovalCount are independent ints, and no rule between them is
    /// enforced here.
    /// </summary>
    public int MaxApprovalCount { get; }
    public int ApprovalCount { get; }
    public bool IsUploaded { get; }
    public bool IsFresh { get; }
    public long? UserId { get; }
    public bool IsMailSent { get; }
    public bool IsDownloadedToPDMS { get; }
    public string? PaymentCode { get; }
}
