namespace MIS.Domain.Assessments.Assessment.DTOs;

using System;

public class AssessmentFilter {
    private DateTime? _endDate;

    private DateTime? _startDate;

    public DateTime? StartDate {
        // Truncates to midnight, so 14:30 on a day still filters from the start of that day.
        get => this._startDate?.Date;
        set =>
            this._startDate =
                value; // The start date should include the beginning of the day, no changes needed here.
    }

    // The EndDate property extends to the end of the day
    public DateTime? EndDate {
        // Returns the last tick of the given day, so an end of 5 March includes every moment of 5
        // March.
        get => this._endDate?.Date.AddDays(1).AddTicks(-1);
        set {
            this._endDate =
                value; // This will be adjusted in the getter to include the entire day until its last tick.
        }
    }

    public string[] AgencyCodes { get; set; }

    public string[] NotAgencyCodes { get; set; }

    public string[] PayerUtin { get; set; }

    /// <summary>
    /// LastDate and LastId together mark where the previous page ended.
    /// </summary>
    public DateTime? LastDate { get; set; }

    public long? LastId { get; set; }

    public string RevenueCode { get; set; }

    public string NotRevenueCode { get; set; }

    public long? AssessmentId { get; set; }

    public int? FromYear { get; set; }
    public int? ToYear { get; set; }
}
