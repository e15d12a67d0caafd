/*
 * Links a tax certificate number to its assessment, tax year, income, tax paid and payment
 * receipt, set through the full constructor.
 */
namespace MIS.Domain.TaxCertificates.TaxCertificatePaymentDetails;

public class TaxCertificatePaymentDetails
{
    public TaxCertificatePaymentDetails(string tccNo, long assessmentId, int taxYear, decimal? totalIncome, decimal? taxPaid, string paymentReceipt)
    {
        TccNo = tccNo;
        AssessmentId = assessmentId;
        TaxYear = taxYear;
        TotalIncome = totalIncome;
        TaxPaid = taxPaid;
        PaymentReceipt = paymentReceipt;
    }
    /// <summary>
    /// Leaves the number and receipt null and the id and year zero.
    /// </summary>
    public TaxCertificatePaymentDetails()
    {
    }
    public string TccNo { get; private set; }

    public long AssessmentId { get; private set; }

    public int TaxYear { get; private set; }
    
    /// <summary>
    /// TotalIncome and TaxPaid are nullable, so either amount may be missing while the id and year
    /// are always present.
    /// </summary>
    public decimal? TotalIncome { get; private set; }

    public decimal? TaxPaid { get; private set; }
    
    public string PaymentReceipt { get; private set; } 
}
