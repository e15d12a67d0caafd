/*
 * One entry of a monthly series: a month label and an amount.
 */
namespace MIS.Application.RevenueAndBudget.DTOs;

public class MonthlyRevenue
{
    public string Month { get; set; } = null!;
    public decimal Amount { get; set; }
}
