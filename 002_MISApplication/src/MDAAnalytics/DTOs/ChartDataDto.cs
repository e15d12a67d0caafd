/*
 * Holds the labelled values that make up one chart.
 */
namespace MIS.Application.MDAAnalytics.DTOs;

public class ChartDataDto
{
    public List<ChartEntry> Entries { get; set; }
}
