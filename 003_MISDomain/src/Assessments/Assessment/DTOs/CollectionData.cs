/*
 * Holds a collected amount and a payment balance for a revenue office.
 */
namespace MIS.Domain.Assessments.Assessment.DTOs;

public sealed class CollectionData {

    public CollectionData() {

    }

    public CollectionData(int? revenueOfficeId, string revenueOfficeName, decimal? amount,
      float? paymentBalance) {
        this.RevenueOfficeId = revenueOfficeId;
        this.RevenueOfficeName = revenueOfficeName;
        this.Amount = amount;
        this.PaymentBalance = paymentBalance;
    }

    public int? RevenueOfficeId { get; set; }
    public string RevenueOfficeName { get; set; }
    public decimal? Amount { get; set; }
    /// <summary>
    /// This is a float, unlike the decimal Amount, so mixing the two in arithmetic needs an
    /// explicit cast in C#.
    /// </summary>
    public float? PaymentBalance { get; set; }
}
