namespace MIS.Application.Assessments;

/// <summary>
/// Assessed and paid totals in one currency.
/// </summary>
public class AssessmentTotalPaidDto
{
    public string CurrencyCode { get; set; } = string.Empty;
    public decimal TotalAmount { get; set; }
    public decimal AmountPaid { get; set; }
}
