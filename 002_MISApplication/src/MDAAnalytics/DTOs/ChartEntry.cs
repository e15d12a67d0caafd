/*
 * Pairs a display label with one decimal chart value.
 */
namespace MIS.Application.MDAAnalytics.DTOs;

public class ChartEntry
{
    public string Label { get; set; }
    public decimal Value { get; set; }
}
