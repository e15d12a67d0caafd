/*
 * Holds a metric's amount and count, and certificate totals with loosely typed report details.
 */
namespace MIS.Application.Dashboard.CombinedMetrics;

public class MetricResponse
{
    public float Amount { get; set; }
    public int Count { get; set; }
    /// <summary>
    /// Flags whether Amount carries a real value for this metric.
    /// </summary>
    public bool IsAmountAvailable { get; set; }
}

public class CertificateDataDto
{
    public int TotalCount { get; set; }
    public object CollectionReportDetails { get; set; }
}
