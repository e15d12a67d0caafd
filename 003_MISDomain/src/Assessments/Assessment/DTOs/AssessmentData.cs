/*
 * Holds an amount and a creation date for one revenue office, filled either through the settable
 * properties or through the four-argument constructor.
 */
namespace MIS.Domain.Assessments.Assessment.DTOs;


public sealed class AssessmentData {

    public AssessmentData() {

    }

    /// <summary>
    /// Copies each argument into its matching property, and nulls are kept.
    /// </summary>
    public AssessmentData(int? revenueOfficeId, string revenueOfficeName, decimal? amount,
      DateTime? dateCreated) {
        this.RevenueOfficeId = revenueOfficeId;
        this.RevenueOfficeName = revenueOfficeName;
        this.Amount = amount;
        this.DateCreated = dateCreated;
    }

    public int? RevenueOfficeId { get; set; }
    public string RevenueOfficeName { get; set; }
    public decimal? Amount { get; set; }
    public DateTime? DateCreated { get; set; }
}
