namespace MIS.Application.Dashboard.CombinedMetrics;

/// <summary>
/// The headline dashboard figures, one metric each.
/// </summary>
public class CombinedMetricsResponse
{
    public MetricResponse RegisteredPayers { get; set; } = null!;
    public MetricResponse ActiveRegisteredPayers { get; set; } = null!;
    public MetricResponse Collections { get; set; } = null!;
    public MetricResponse Assessments { get; set; } = null!;
    public MetricResponse AssessmentsPaid { get; set; } = null!;
    public MetricResponse Budgets { get; set; } = null!;
}
