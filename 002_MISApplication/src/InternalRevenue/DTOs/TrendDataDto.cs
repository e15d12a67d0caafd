/*
 * One point of a trend series: a date label, a count and an amount.
 */
namespace MIS.Application.InternalRevenue.DTOs;
public class TrendDataDto
{
    public string Date { get; set; }
    public int TotalCount { get; set; }
    public decimal Amount { get; set; }
}
